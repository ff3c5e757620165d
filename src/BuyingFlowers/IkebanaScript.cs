/*
 * A serializable value pairing one full sprite with an array of integer indexes.
 */
using DG.Tweening;
using FenveFen;
using FenveFen.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace BuyingFlowers
{
    [System.Serializable]
    public struct IkebanaScript
    {
        public Sprite full;
        public int[] indexes;
    }
}
