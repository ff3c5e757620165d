/*
 * Plays the last Feast scene from stage 15, with kimono 2 and one mask id per character saved
 * beforehand. It checks that the saved choices are worn, then follows the timed show: JiBo, the
 * cloud, the fight with fireworks and fading titles, and LastScene. It ends on a Map where level
 * -1 is saved and areas open.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FeastTests
    {
        static readonly string[] Characters = { "Father", "George", "Mother", "Hippo", "Lala" };

        static Play AtFeast()
        {
            // The setup writes these prefs before the game loads, so the scenes read them at
            // start.
            return Play.AtStage(15, () =>
            {
                PlayerPrefs.SetInt("KimonoID", 2);
                for (int i = 0; i < Characters.Length; i++)
                    PlayerPrefs.SetInt("MaskID" + i, 7 - i);
            });
        }

        [Fact]
        public void TheFeastAndTheLastSceneEndTheStoryOnAMapWhereAnyAreaOpens()
        {
            using Play play = AtFeast();
            play.Run("scene Feast", "wait 0.1");
            for (int i = 0; i < Characters.Length; i++)
            {
                Assert.Equal("Mask" + (7 - i), GameObject.Find(Characters[i] + "Mask").GetComponent<SpriteRenderer>().sprite.name);
                // Skins are named by character plus the kimono id, such as "Father2".
                Assert.Equal(Characters[i] + "2", GameObject.Find(Characters[i]).GetComponent<SkeletonAnimation>().skeleton.Skin.Name);
            }
            play.Run("wait 40");
            Assert.Equal("Map", play.Scene);
            Assert.Equal(-1, PlayerPrefs.GetInt("CurrentLevel"));
            // With the story ended, Area2 opens and shows Level6.
            play.Run("click Area2", "wait 1");
            Assert.NotNull(GameObject.Find("Level6"));
            string log = play.Log.ToString();
            Assert.True(play.InOrder("scene LastScene", "sound hp-84", "scene Map"), log);
            Assert.DoesNotContain("error:", log);
        }

        [Fact]
        public void JiBosArrivalBringsTheCloudWhoseShowStartsTheFireworksThenTheTitlesAndTheLastScene()
        {
            using Play play = AtFeast();
            play.Run("scene Feast", "wait 2.5");
            // At 2.5 s JiBo is playing Move3 and no cloud exists yet.
            Assert.Equal("Move3", GameObject.Find("JiBo").GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name);
            Assert.Null(GameObject.Find("Cloud"));

            play.Run("wait 2");
            // By 4.5 s the cloud sits at CloudRoot and the fight has not begun.
            Assert.Equal(GameObject.Find("CloudRoot").transform.position, GameObject.Find("Cloud").transform.position);
            Assert.Null(GameObject.Find("Fight"));

            play.Run("wait 2");
            Assert.NotNull(GameObject.Find("Fight"));
            Assert.NotNull(GameObject.Find("Particle"));
            float alpha = GameObject.Find("Titles").GetComponent<Image>().color.a;
            // By 6.5 s Fight and Particle exist and the titles are mid-fade, with alpha strictly
            // between 0 and 1.
            Assert.True(alpha > 0 && alpha < 1, alpha.ToString());
            Assert.Equal("Feast", play.Scene);

            play.Run("wait 2.5");
            // At 9 s LastScene loads with level 15 still saved; -1 appears only on the later Map.
            Assert.Equal("LastScene", play.Scene);
            Assert.Equal(15, PlayerPrefs.GetInt("CurrentLevel"));
        }
    }
}
