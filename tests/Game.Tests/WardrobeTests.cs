using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WardrobeTests
    {
        [Fact]
        public void TheChosenKimonoIsSavedAndTheGameGoesToTheCashRegister()
        {
            using Play play = Play.AtStage(7);
            play.Run("scene Wardrobe", "wait 20", "click Kimono3", "click Choice", "wait 15");
            Assert.Equal(3, PlayerPrefs.GetInt("KimonoID"));
            Assert.Equal(DataScript.Product.Kimono, DataScript.Instance.TypeProduct);
            Assert.Equal("CashRegister", play.Scene);
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void TheChoiceButtonShowsOnlyOnceAKimonoIsTriedInTheWardrobe()
        {
            using Play play = Play.AtStage(7);
            play.Run("scene Wardrobe", "wait 1", "click Kimono2");
            Assert.Null(GameObject.Find("Choice"));
            play.Run("wait 20");
            Assert.Null(GameObject.Find("Choice"));
            play.Run("click Kimono2");
            Assert.NotNull(GameObject.Find("Choice"));
            Assert.Contains("sound fx-5", play.Log.ToString());
        }
    }
}
