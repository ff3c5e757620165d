/*
 * Card-terminal PIN step. A random four-digit PIN is shown and must be confirmed on the monitor.
 * In GameMode the player types it; otherwise the monitor is pre-filled with the PIN, so only OK is
 * needed. Keys arrive from TerminalButtonScript.OnSendKey: 10 clears, 11 confirms, any other value
 * is a digit. A match calls LastStage after the success clip; a mismatch shows ERROR in red.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace CashRegister
{
    public class TerminalScript : MonoBehaviour
    {
        [SerializeField] TextMesh m_PinCodeTM;
        [SerializeField] TextMesh m_TerminalMonitorTM;
        [SerializeField] SpriteRenderer m_TerminalMonitorSP;

        private int m_PinCode;
        private int m_TerminalMonitor;
        /// <summary>
        /// Font size used while "ERROR" is shown; m_StartFontSize, captured in Start, restores the
        /// normal size.
        /// </summary>
        private int m_ErrorFontSize = 26;
        private int m_StartFontSize;
        /// <summary>
        /// Once set, input and clear are ignored and repeated OK presses do nothing.
        /// </summary>
        private bool isGoodPinCode;

        private void Start()
        {
            m_TerminalMonitor = 0;
            // Upper bound is exclusive, so the PIN is always 1000–9999.
            m_PinCode = UnityEngine.Random.Range(1000, 10000);
            m_PinCodeTM.text = m_PinCode.ToString();
            if (!DataScript.Instance.GameMode)
                m_TerminalMonitor = m_PinCode;
            m_TerminalMonitorTM.text = m_TerminalMonitor.ToString();
            // The true argument makes the delay ignore Time.timeScale.
            DOVirtual.DelayedCall(0.3f, () =>
            {
                AudioController.PlaySound("csh-2", AudioController.StreamGroup.FX);
            }, true).SetId(CashRegisterController.Instance.GetID());
            m_TerminalMonitorSP.color = Color.white;
            m_StartFontSize = m_TerminalMonitorTM.fontSize;
        }

        private void OnEnable()
        {
            TerminalButtonScript.OnSendKey += Button;
        }

        private void OnDisable()
        {
            TerminalButtonScript.OnSendKey -= Button;
        }

        private void Button(int key)
        {
            AudioController.PlaySound("btn_lib", AudioController.StreamGroup.FX);
            if (key == 10) //<
            {
                // Clearing works only in GameMode and only before a correct PIN.
                if (!isGoodPinCode && DataScript.Instance.GameMode)
                {
                    m_TerminalMonitorSP.color = Color.white;
                    m_TerminalMonitorTM.fontSize = m_StartFontSize;
                    m_TerminalMonitor = 0;
                    m_TerminalMonitorTM.text = m_TerminalMonitor.ToString();
                }
            }
            else if (key == 11) //ok
            {
                ChekPinCode();
            }
            else if (!isGoodPinCode && DataScript.Instance.GameMode)
            {
                // Typing after an error restores the normal colour and font size.
                m_TerminalMonitorSP.color = Color.white;
                m_TerminalMonitorTM.fontSize = m_StartFontSize;
                // Caps input at four digits: 0→5→52→524→5247, after which further digits are
                // ignored. A leading 0 leaves the value at 0.
                if (m_TerminalMonitor < 1000)
                {
                    m_TerminalMonitor = m_TerminalMonitor * 10 + key;
                    m_TerminalMonitorTM.text = m_TerminalMonitor.ToString();
                    if (m_TerminalMonitor == m_PinCode)
                    {
                        // Audio cue that the typed value matches, played before OK is pressed.
                        AudioController.PlaySound("csh-3", AudioController.StreamGroup.FX);
                    }
                }
            }
        }

        private void ChekPinCode()
        {
            if (m_PinCode == m_TerminalMonitor)
            {
                if (!isGoodPinCode)
                {
                    isGoodPinCode = true;
                    AudioController.StopSound("csh-2");
                    AudioController.StopSound("csh-3");
                    AudioController.StopSound("csh-4");
                    AudioController.PlaySound("csh-5", AudioController.StreamGroup.FX);
                    // Waits for the success clip's length plus 0.1 s, ignoring timescale, before
                    // ending the stage.
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("csh-5", true).length + 0.1f, () =>
                    {
                        CashRegisterController.Instance.LastStage();
                    }, true).SetId(CashRegisterController.Instance.GetID());

                    m_TerminalMonitorSP.color = Color.white;
                    m_TerminalMonitorTM.fontSize = m_StartFontSize;
                }
            }
            else
            {
                if (!isGoodPinCode)
                {
                    AudioController.StopSound("csh-2");
                    AudioController.StopSound("csh-3");
                    AudioController.StopSound("csh-4");
                    AudioController.PlaySound("csh-4", AudioController.StreamGroup.FX);
                    AudioController.PlaySound("error", AudioController.StreamGroup.FX);

                    m_TerminalMonitorTM.text = "ERROR";
                    m_TerminalMonitorTM.fontSize = m_ErrorFontSize;
                    // The displayed text stays "ERROR" but the value resets, so the next digit
                    // starts a fresh entry.
                    m_TerminalMonitor = 0;
                    m_TerminalMonitorSP.color = Color.red;
                }
            }
        }
    }
}
