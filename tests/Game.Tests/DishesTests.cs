using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DishesTests
    {
        static readonly string[] Dishes = { "Dish2", "Dish4", "Dish10" };

        [Fact]
        public void PickingTheDishTheCloudShowsSavesItAndGoesToTheCashRegister()
        {
            using Play play = Play.AtStage(5);
            play.Run("scene Dishes", "wait 8");
            SkeletonAnimation cloud = GameObject.Find("Cloud").GetComponent<SkeletonAnimation>();
            Assert.Equal("Idle", cloud.state.GetCurrent(0).animation.name);
            string wanted = GameObject.Find("NeededDish").GetComponent<SpriteRenderer>().sprite.name;
            play.Run("click " + Dishes.First(d => d != wanted), "wait 1");
            Assert.DoesNotContain("sound fx-5", play.Log.ToString());
            Assert.True(cloud.gameObject.activeSelf);

            play.Run("click " + wanted, "wait 2");
            Assert.False(cloud.gameObject.activeSelf);
            play.Run("wait 3");
            Assert.Equal("CashRegister", play.Scene);
            Assert.Equal(int.Parse(wanted.Substring(4)) - 1, PlayerPrefs.GetInt("DishID"));
            Assert.Equal(DataScript.Product.Dish, DataScript.Instance.TypeProduct);
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void NoDishAnswersBeforeTheCloudOrWhenReleasedOffIt()
        {
            using Play play = Play.AtStage(5);
            play.Run("scene Dishes", "wait 2", "click Dish2", "click Dish4", "click Dish10", "wait 6");
            string wanted = GameObject.Find("NeededDish").GetComponent<SpriteRenderer>().sprite.name;
            play.Run("drag " + wanted + " Trolley", "wait 3");
            Assert.DoesNotContain("sound fx-5", play.Log.ToString());
            Assert.Equal("Dishes", play.Scene);
        }
    }
}
