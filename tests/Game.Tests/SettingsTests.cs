/*
 * Drives the game through scripted command strings on a Play session and checks how the sound,
 * music, language and vibration settings affect what is logged, what the scene shows and what
 * PlayerPrefs keeps. Each test starts from a saved stage, optionally with preset preferences, and
 * then reads the log, the current scene and objects found in it.
 */
using Player;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SoundsSwitchedOffSilenceTheLinesTheSceneStillEndsAndTheSettingIsKept()
        {
            using Play play = Play.AtStage(7);
            // Sounds is switched off on the map before the trunk scene. The scene must still end
            // back on Map within ten seconds, so silenced lines cannot stall it, and no "sound
            // dh-" entry may appear in the log.
            play.Run("scene Map", "click SoundsToggle", "scene CarTrunkScene", "wait 10");
            Assert.Equal("Map", play.Scene);
            Assert.DoesNotContain("sound dh-", play.Log.ToString());
            Assert.DoesNotContain("error:", play.Log.ToString());

            // Booting again over the same directory checks that the setting survives a restart.
            // The toggle reads isOn while sounds are disabled, so its on state marks muting.
            Host.Boot(play.Dir, null, false);
            play.Run("scene Map");
            Assert.False(GameSettings.IsSoundsEnabled());
            Assert.True(GameObject.Find("SoundsToggle").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void WithSoundsOffALineStillTakesItsLength()
        {
            using Play play = Play.AtStage(11, () => PlayerPrefs.SetInt("Sounds", 0));
            // With Sounds preset to 0, the father's track 1 still plays Mouth 1.8 seconds in. This
            // shows that a silent line keeps its timed length instead of ending at once.
            play.Run("scene UnloadingCar", "wait 1.8");
            Assert.Equal("Mouth", GameObject.Find("Father").GetComponent<SkeletonAnimation>().state.GetCurrent(1)?.Animation.Name);
        }

        [Fact]
        public void WithMusicOffTheMapPlaysNoMusicAndTheMusicToggleHides()
        {
            using Play play = Play.AtStage(7, () => PlayerPrefs.SetInt("Music", 0));
            play.Run("scene Map", "wait 1");
            Assert.DoesNotContain("sound Loop", play.Log.ToString());
            // GameObject.Find returns null for inactive or absent objects, so this passes whether
            // the toggle is hidden or missing.
            Assert.Null(GameObject.Find("MusicToggle"));
        }

        [Fact]
        public void AnotherLanguageChangesTheIconAndTheVoiceFolder()
        {
            using Play play = Play.AtStage(7);
            play.Run("scene Map", "click Russian");
            Assert.Equal("Russian", GameObject.Find("LangButton").GetComponent<Image>().sprite.name);
            Assert.False(GameObject.Find("English").GetComponent<Toggle>().isOn);
            Assert.Equal("Russian", PlayerPrefs.GetString("Language"));

            play.Run("scene CarTrunkScene", "wait 0.1");
            // Assert.Same compares references, so the stream for dh-19 must hold the very clip
            // loaded from the Russian folder.
            Assert.Same(Resources.Load<AudioClip>("Sounds/MultiLanguage/Russian/dh-19"), AudioController.GetStreams("dh-19")[0].clip);
        }

        [Fact]
        public void AButtonClicksAndVibratesOnlyWhileTheVibroSwitchIsOn()
        {
            using Play play = Play.AtStage(7);
            // With vibration off, opening settings stores Vibro as 0 and still logs the click
            // sound, but records no vibration.
            play.Run("scene Map", "click VibroToggle", "click SettingsButton");
            Assert.Equal(0, PlayerPrefs.GetInt("Vibro"));
            Assert.Contains("sound TestButtonClick", play.Log.ToString());
            Assert.Empty(Vibration.Calls);

            play.Run("click SettingsButton", "click VibroToggle", "click SettingsButton");
            // Across the three clicks after vibration is switched back on, exactly one vibration
            // of 10 must be recorded.
            Assert.Equal(new[] { 10L }, Vibration.Calls);
        }
    }
}
