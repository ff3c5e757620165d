using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MasksTests
    {
        static readonly string[] Characters = { "Father", "George", "Mother", "Hippo", "Lala" };

        /// <summary>
        /// The character whose light is on in full.
        /// </summary>
        static int Lit()
        {
            for (int i = 0; i < Characters.Length; i++)
            {
                GameObject light = GameObject.Find("Light" + i);
                if (light != null && light.GetComponent<SpriteRenderer>().color == Color.white)
                    return i;
            }
            return -1;
        }

        static Spine.Skeleton Skeleton(string name)
        {
            return GameObject.Find(name).GetComponent<SkeletonAnimation>().skeleton;
        }

        [Fact]
        public void AMaskForEachCharacterInTurnIsSavedAndReturnsToTheMapAtTheNextStage()
        {
            using Play play = Play.AtStage(14, () => PlayerPrefs.SetInt("KimonoID", 3));
            play.Run("scene Masks", "wait 1");
            Assert.Equal("Hippo3", Skeleton("Hippo").Skin.Name);
            Assert.Equal(3, Lit());
            int[] picked = new int[Characters.Length];
            for (int turn = 0; turn < Characters.Length; turn++)
            {
                int lit = Lit();
                Assert.NotEqual(-1, lit);
                picked[lit] = turn + 1;
                play.Run("click Mask" + (turn + 1), "wait 1.5");
            }
            play.Run("wait 5");
            for (int i = 0; i < Characters.Length; i++)
                Assert.Equal(picked[i], PlayerPrefs.GetInt("MaskID" + i, -1));
            Assert.Equal(15, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.Equal("Map", play.Scene);
            Assert.Contains("sound hp-78", play.Log.ToString());
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void OnlyTheLitCharacterTakesAMaskOnceThePanelIsDown()
        {
            using Play play = Play.AtStage(14, () => PlayerPrefs.SetInt("KimonoID", 1));
            play.Run("scene Masks", "click Mask0", "wait 1");
            Assert.False(PlayerPrefs.HasKey("MaskID3"));
            Assert.Null(Skeleton("Father").FindSlot("WeaponR").Attachment);
            Assert.Equal(1f, Skeleton("Hippo").FindSlot("Body").R);
            Assert.True(Skeleton("Lala").FindSlot("Body").R < 0.5f);

            play.Run("click Mask4", "click Mask2", "wait 1.5");
            Assert.Equal(4, PlayerPrefs.GetInt("MaskID3"));
            Assert.Equal("Mask4", GameObject.Find("HippoMask").GetComponent<SpriteRenderer>().sprite.name);
            Assert.True(Skeleton("Hippo").FindSlot("Body").R < 0.5f);
            int next = Lit();
            Assert.NotEqual(3, next);
            Assert.True(Skeleton(Characters[next]).FindSlot("Body").R > 0.9f);
            Assert.False(PlayerPrefs.HasKey("MaskID" + next));
            Assert.Equal(14, PlayerPrefs.GetInt("CurrentLevel"));
        }
    }
}
