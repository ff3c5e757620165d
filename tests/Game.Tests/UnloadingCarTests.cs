using Spine.Unity;
using UnityEngine;
using UnloadingCar;
using Xunit;

namespace Game.Tests
{
    public class UnloadingCarTests
    {
        [Fact]
        public void CarryingEveryGoodInReturnsToTheMapAtTheNextStage()
        {
            using Play play = Play.AtStage(11);
            play.Run("scene UnloadingCar", "wait 20", "click Table", "wait 2", "click Ikebana", "click Good2", "click Dish", "click Good4", "wait 3");
            Assert.Equal("Map", play.Scene);
            Assert.Equal(12, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void TheIkebanaAndDishShowTheSavedChoicesAndOtherGoodsKeepTheirOwn()
        {
            using Play play = Play.AtStage(11, () => { PlayerPrefs.SetInt("IkebanaID", 2); PlayerPrefs.SetInt("DishID", 5); });
            play.Run("scene UnloadingCar", "wait 0.1");
            Assert.Equal("Ikebana2", GameObject.Find("Ikebana").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("Dish5", GameObject.Find("Dish").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("Good2", GameObject.Find("Good2").GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void AGoodTappedBeforeItIsActiveStaysAndCanBeCarriedLater()
        {
            using Play play = Play.AtStage(11);
            play.Run("scene UnloadingCar", "click Table", "wait 20", "click Dish");
            Transform dish = GameObject.Find("Dish").transform;
            Assert.Equal(-3f, dish.position.y);
            Assert.DoesNotContain("sound fx-1", play.Log.ToString());

            play.Run("click Table", "wait 2", "click Dish", "wait 1.2");
            Assert.Equal("ItemPosition3", dish.parent.name);
            Assert.Equal(3f, dish.position.y, 3);
            Assert.Equal("Put3", GameObject.Find("Father").GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name);
            Assert.Equal(11, PlayerPrefs.GetInt("CurrentLevel"));
        }
    }
}
