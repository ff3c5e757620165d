/*
 * Runs the cash-payment step. It shows the price and the tendered amount, then moves a hand to
 * fetch the banknote the player hands over, spawns change pieces and scatters them so each can be
 * clicked into the purse. MoneyScript.OnCash starts the chain StartAnimation, then the two hand
 * tweens, then CreateOddMoney, then the MoveOddMoney coroutine. OddMoneyScript.OnMoneyInPurse then
 * counts arrivals against the shared list and calls LastStage once every piece has arrived. All
 * tweens carry the controller's ID.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CashRegister
{
    public class CashScript : MonoBehaviour
    {
        [SerializeField] TextMesh m_PriceTM;
        [SerializeField] TextMesh m_CashTM;
        /// <summary>
        /// Shows "&lt;" when the tendered amount exceeds the price, otherwise "=".
        /// </summary>
        [SerializeField] TextMesh m_ZnakTM;
        [SerializeField] GameObject m_Hand;
        [SerializeField] OddMoneyScript m_Sample;
        [SerializeField] Transform m_Purse;
        [SerializeField] Sprite[] m_MoneySprite;

        private int m_Price;
        private int m_Cash;
        /// <summary>
        /// Point the banknote was grabbed at; MoveOddMoney scatters the change around it.
        /// </summary>
        private Vector3 m_BanknotePosition;
        /// <summary>
        /// Change pieces from the last CreateOddMoney call; ChekEndScene compares its arrival count
        /// with this list's size.
        /// </summary>
        private List<OddMoneyScript> list;
        private int m_Count;

        private void Start()
        {
            m_Price = CashRegisterController.Instance.GetPrice();
            m_Cash = 0;
            m_Count = 0;
            m_PriceTM.text = m_Price.ToString();
            m_CashTM.text = m_Cash.ToString();
        }

        private void OnEnable()
        {
            MoneyScript.OnCash += StartAnimation;
            OddMoneyScript.OnMoneyInPurse += ChekEndScene;
        }

        private void OnDisable()
        {
            MoneyScript.OnCash -= StartAnimation;
            OddMoneyScript.OnMoneyInPurse -= ChekEndScene;
        }

        /// <summary>
        /// Invoked through MoneyScript.OnCash once an accepted banknote has reached the collider.
        /// </summary>
        private void StartAnimation(MoneyScript money)
        {
            m_BanknotePosition = money.transform.position;
            // Aims the hand 2 units above and 0.3 to the right of the banknote.
            m_BanknotePosition.y += 2;
            m_BanknotePosition.x += 0.3f;
            // Captured before the first tween so the hand can return to where it started.
            var position = m_Hand.transform.position;
            m_Cash = money.GetCash();
            m_CashTM.text = m_Cash.ToString();
            if (m_Cash > m_Price)
                m_ZnakTM.text = "<";
            else
                m_ZnakTM.text = "=";

            m_Hand.transform.DOMove(m_BanknotePosition, 0.5f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() =>
            {
                // Parenting to the hand makes the banknote ride along on the return tween.
                money.transform.SetParent(m_Hand.transform);
                // Read at the grab point, before the hand moves back.
                m_BanknotePosition = money.transform.position;
                m_Hand.transform.DOMove(position, 0.5f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() => { CreateOddMoney(); });
            });
        }

        private void CreateOddMoney()
        {
            // A negative difference is logged and stops the step; zero means no change is spawned.
            int oddMoney = m_Cash - m_Price;
            if (oddMoney < 0)
            {
                Debug.LogError("!!!___ERORR___!!!");
                return;
            }
            else if (oddMoney == 0)
            {
                return;
            }

            list = new List<OddMoneyScript>();
            int pieces = 0;
            // Greedy breakdown, largest denomination first; m_MoneySprite must follow this order
            // because index j picks both the value and its sprite. Example: price 37, cash 100
            // gives 63: 1×50 (13 left), 0×20, 1×10 (3 left), 0×5, 1×2, 1×1, so four pieces. The
            // loop ends by j = 5 because the last denomination is 1.
            int[] moneys = { 50, 20, 10, 5, 2, 1 };
            int j = 0;

            while (oddMoney != 0)
            {
                pieces = oddMoney / moneys[j];
                for (int i = 0; i < pieces; i++)
                {
                    OddMoneyScript money = Instantiate(m_Sample, transform).GetComponent<OddMoneyScript>();
                    Vector3 position = m_Purse.position;
                    // Each piece's purse target is jittered up to 1.5 units sideways and raised 1
                    // unit.
                    position.x += UnityEngine.Random.Range(-1.5f, 1.5f);
                    position.y += 1;
                    money.Init(m_MoneySprite[j], position);
                    list.Add(money);
                }

                oddMoney -= pieces * moneys[j];
                j++;
            }

            StartCoroutine(MoveOddMoney(list));
        }

        IEnumerator MoveOddMoney(List<OddMoneyScript> list)
        {
            int i = 0;
            foreach (var money in list)
            {
                Vector3 position = m_BanknotePosition;
                position.x += UnityEngine.Random.Range(-0.9f, 0.9f);
                position.y += UnityEngine.Random.Range(-0.1f, 0.1f);
                // Each later piece gets a z 0.1 lower (-0.1, -0.2, …), so pieces sit at distinct
                // depths instead of sharing one.
                position.z = -0.1f - (i++) * 0.1f;
                money.transform.DOMove(position, 0.3f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() =>
                {
                    // A piece becomes clickable only after its flight ends.
                    money.Activate();
                });
                money.transform.DORotate(new Vector3(0, 0, 90 + UnityEngine.Random.Range(-10f, 10f)), 0.3f).SetId(CashRegisterController.Instance.GetID());
                // Staggers launches 0.1 s apart.
                yield return new WaitForSeconds(0.1f);
            }
            AudioController.StopSound("csh-7");
            AudioController.StopSound("csh-8");
            AudioController.PlaySound("csh-9", AudioController.StreamGroup.FX, 1.2f, false);
        }

        private void ChekEndScene()
        {
            // m_Count is never reset and counts arrivals from every piece.
            m_Count++;
            if (m_Count == list.Count)
            {
                CashRegisterController.Instance.LastStage();
            }
        }
    }
}
