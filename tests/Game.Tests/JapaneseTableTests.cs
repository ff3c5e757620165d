using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class JapaneseTableTests
    {
        [Fact]
        public void WrongTableThenGoodTableBuysTheTableAtTheCashRegister()
        {
            using Play play = Play.AtStage(4);
            play.Run("scene JapaneseTable", "wait 50", "click Table1", "wait 5", "click Table2", "wait 25");
            Assert.Equal("CashRegister", play.Scene);
            Assert.Equal(DataScript.Product.Table, DataScript.Instance.TypeProduct);
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void OnlyTheActivatedTableGlowsAndAnswersAndAWrongOneLeadsToTheNext()
        {
            using Play play = Play.AtStage(4);
            play.Run("scene JapaneseTable", "wait 50", "click Table2", "wait 3");
            Assert.DoesNotContain("sound fx-2", play.Log.ToString());
            Assert.Equal(0, GameObject.Find("Table2Outline").GetComponent<SpriteRenderer>().color.a);
            // The outline is the table's silhouette grown by the border, in the outline colour.
            Texture2D outline = GameObject.Find("Table1Outline").GetComponent<SpriteRenderer>().sprite.texture;
            Assert.Equal(156, outline.width);
            Assert.Equal(new Color(1, 1, 0, 1), outline.GetPixel(0, 0));
            Assert.Equal(new Color(1, 1, 0, 1), outline.GetPixel(78, 78));

            play.Run("click Table1", "wait 4");
            Assert.Contains("sound fx-2", play.Log.ToString());
            Assert.Null(GameObject.Find("Table1Outline"));
            Assert.Equal(24, GameObject.Find("Girl").transform.position.x, 2);
            Assert.Equal("JapaneseTable", play.Scene);
        }
    }
}
