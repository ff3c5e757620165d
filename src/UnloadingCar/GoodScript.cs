/*
 * Makes a good clickable: once activated, its first mouse press sends its ID and object to
 * UnloadingCarController. Goods with ID 3 or 1 take their sprite from DataScript at Start.
 */
using UnityEngine;

namespace UnloadingCar
{
    public class GoodScript : MonoBehaviour
    {
        public int ID = 0;
    
        private bool isActive = false;
        private bool isDown = false;

        // Start is called before the first frame update
        void Start()
        {
            if(ID == 3)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = DataScript.Instance.GetDish();
            }
            else if(ID == 1)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = DataScript.Instance.GetIkebana();
            }
        }

        private void OnMouseDown()
        {
            if (isActive && !isDown)
            {
                // isDown is never cleared here, so each good reports at most once, even if it is
                // disabled and activated again.
                isDown = true;
                UnloadingCarController.Instance.Item(ID, gameObject);
            }
        }

        public void Activate()
        {
            isActive = true;
        }

        public void Disable()
        {
            isActive = false;
        }
    }
}
