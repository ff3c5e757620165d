/*
 * Drives the till through its two payment paths: the card terminal with an optional PIN, and cash
 * with change. The product is picked by keys 1 to 3. In these tests the product decides where the
 * family goes after paying: table to Map, dish to CarScene, kimonos to CarTrunkScene.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Keys 1-3 pick the goods and open the till. The family walks in (3.2 s), a tapped item rides
    /// the belt and is packed (about 3 s), the cashier speaks and the payment choice appears.
    /// </summary>
    public class CashRegisterTests
    {
        /// <summary>
        /// GameObject.Find returns null for a missing or inactive object, so this throws in that
        /// case.
        /// </summary>
        static string Text(string name) => GameObject.Find(name).GetComponent<TextMesh>().text;

        [Fact]
        public void TablePaidByCardGoesBackToTheMapAtTheNextStage()
        {
            using Play play = Play.AtStage(4);
            // Following the summary above, the first 4 s covers the walk-in and the second the
            // belt and packing. The 1.5 s lets the terminal appear before the card is dragged.
            play.Run("key Alpha1", "wait 4", "click Table", "wait 4", "click ButtonTerminal", "wait 1.5",
                "drag Card CardSlot", "click KeyOK", "wait 5");
            Assert.Equal("Map", play.Scene);
            Assert.Equal(5, PlayerPrefs.GetInt("CurrentLevel"));
        }

        [Fact]
        public void DishPaidInCashGoesToTheCarOnceTheChangeIsInThePurse()
        {
            using Play play = new Play();
            // The dish costs 8, so the 10 note is taken, Given shows 10 and a coin comes back as
            // change.
            play.Run("key Alpha2", "wait 4", "click Dish", "wait 4", "click ButtonCash", "wait 1.5", "click Note10", "wait 3");
            Assert.Equal("8", Text("Price"));
            Assert.Equal("10", Text("Given"));
            // Five more seconds pass without leaving the till; only tapping the change coin moves
            // on.
            play.Run("wait 5");
            Assert.Equal("CashRegister", play.Scene);
            play.Run("click Coin(Clone)", "wait 5");
            Assert.Equal("CarScene", play.Scene);
        }

        [Fact]
        public void KimonosArePackedOneByOneAndAddUpThenTheFamilyGoesToTheCarTrunk()
        {
            using Play play = new Play();
            play.Run("key Alpha3", "wait 4");
            // The kimonos are tapped one at a time with 5 s for each to be packed, and the four
            // add up to 56.
            for (int i = 0; i < 4; i++)
                play.Run("click Kimono" + i, "wait 5");
            Assert.Equal("56", Text("Summary"));
            play.Run("click ButtonTerminal", "wait 1.5", "drag Card CardSlot", "click KeyOK", "wait 4");
            Assert.Equal("CarTrunkScene", play.Scene);
        }

        [Fact]
        public void AWrongPinShowsErrorAndDoesNotFinishTheShownPinDoes()
        {
            using Play play = new Play();
            // With GameMode on, the card path waits for the PIN shown on PinCode to be typed.
            DataScript.Instance.GameMode = true;
            play.Run("key Alpha1", "wait 4", "click Table", "wait 4", "click ButtonTerminal", "wait 1.5", "drag Card CardSlot");
            string pin = Text("PinCode");
            // One digit that differs from the PIN's first digit is surely wrong: 9, or 1 when the
            // PIN starts with 9.
            string wrong = pin[0] == '9' ? "1" : "9";
            play.Run("click Key" + wrong, "click KeyOK", "wait 5");
            Assert.Equal("ERROR", Text("Monitor"));
            Assert.Equal("CashRegister", play.Scene);
            // Typing every digit of the shown PIN and then OK completes the payment.
            foreach (char digit in pin)
                play.Run("click Key" + digit);
            play.Run("click KeyOK", "wait 5");
            Assert.Equal("Map", play.Scene);
            // A fresh save is at stage 1, so finishing the table purchase saves level 2.
            Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        }

        [Fact]
        public void ANoteNotWorthMoreThanThePriceIsRefused()
        {
            using Play play = new Play();
            // A 5 note does not exceed the table's price, so Given stays 0, no change coin appears
            // and csh-8 is logged.
            play.Run("key Alpha1", "wait 4", "click Table", "wait 4", "click ButtonCash", "wait 1.5", "click Note5", "wait 3");
            Assert.Equal("0", Text("Given"));
            Assert.Null(GameObject.Find("Coin(Clone)"));
            Assert.Contains("sound csh-8", play.Log.ToString());
        }
    }
}
