/*
 * Dialog button that sends a click to the controller's Terminal or Cash path; static isActive is
 * shared by all such buttons, so one click locks them all until any of them is enabled again.
 */
using UnityEngine;

namespace CashRegister
{
    public class DialogButtonScript : MonoBehaviour
    {
        [SerializeField] bool isTerminal;

        public static bool isActive = true;

        private void OnEnable()
        {
            if (!isActive)
                isActive = true;
        }

        private void OnMouseDown()
        {
            if (isActive)
            {
                isActive = false;
                AudioController.PlaySound("TestButtonClick", AudioController.StreamGroup.FX);
                if (isTerminal)
                    CashRegisterController.Instance.Terminal();
                else
                    CashRegisterController.Instance.Cash();
            }
        }
    }
}
