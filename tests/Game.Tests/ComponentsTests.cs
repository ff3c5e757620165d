/*
 * Covers small components one at a time: the map's Home and Back buttons, the key shortcut and key
 * listener, the `audioCtrlr` voice and effect channels, and three mesh effects. The effects are
 * `MeshOutline`, `BackLighting` and `DrawMesh`, each built on hand-made objects. Their private
 * serialized fields are set through `Player.Kit.Set`, as a scene would set them. A short wait then
 * runs their first frames.
 */
using System.Collections.Generic;
using Effects;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The scene buttons on the map, the keys, the old audio helper and the mesh effects.
    /// </summary>
    public class ComponentsTests
    {
        [Fact]
        public void TheMapsHomeButtonPlaysTheClickThenLoadsTheStart()
        {
            using Play play = new Play();
            // The log must show TestButtonClick before the StartScene load.
            play.Run("scene Map", "click Home", "wait 1");
            Assert.Equal("StartScene", play.Scene);
            string log = play.Log.ToString();
            Assert.True(play.InOrder("sound TestButtonClick", "scene StartScene"), log);
        }

        [Fact]
        public void TheSpriteButtonSquashesOnPressAndSwitchesOnlyWhenReleasedOverIt()
        {
            using Play play = new Play();
            // Pressing Back and releasing over Area0 must not switch scenes.
            play.Run("scene Map", "drag Back Area0", "wait 1");
            Assert.Equal("Map", play.Scene);
            // At 0.03 s after the press the button is squashed (y scale below 1); releasing over
            // it then loads StartScene.
            play.Run("press Back", "wait 0.03");
            Assert.True(GameObject.Find("Back").transform.localScale.y < 1f);
            play.Run("release", "wait 1");
            Assert.Equal("StartScene", play.Scene);
        }

        [Fact]
        public void KeyTwoPicksTheDishAndOpensTheTill()
        {
            using Play play = new Play();
            // Alpha2 picks the dish and opens the till; the other tests use Alpha1 for the table
            // and Alpha3 for the kimonos.
            play.Run("key Alpha2", "wait 1");
            Assert.Equal(DataScript.Product.Dish, DataScript.Instance.TypeProduct);
            Assert.Equal("CashRegister", play.Scene);
        }

        [Fact]
        public void TheKeyListenerReportsOnlyEscapeAndF12()
        {
            using Play play = new Play();
            List<KeyCode> pressed = new List<KeyCode>();
            // The delegate is kept so the finally block can remove the same instance; otherwise
            // the static event would keep calling it in later tests.
            KeyListener.Callback callback = pressed.Add;
            KeyListener.OnKeyPressed += callback;
            try
            {
                // Space comes between the two reported keys and must not reach the callback.
                play.Run("key F12", "key Space", "key Escape");
            }
            finally
            {
                KeyListener.OnKeyPressed -= callback;
            }
            Assert.Equal(new[] { KeyCode.F12, KeyCode.Escape }, pressed);
        }

        [Fact]
        public void AVoiceIsNotInterruptedAndTheFlagFollowsIt()
        {
            using Play play = new Play();
            // A live `audioCtrlr` is placed in the scene before any of its static calls are made.
            new GameObject("Audio").AddComponent<audioCtrlr>();
            audioCtrlr.PlayVoice("csh-1", 1f);
            // The second voice is asked for while the first plays; the flag is still set at 0.1 s
            // and cleared by 0.6 s.
            audioCtrlr.PlayVoice("csh-2", 1f);
            play.Run("wait 0.1");
            Assert.True(audioCtrlr.isVoicePlaying);
            play.Run("wait 0.5");
            Assert.False(audioCtrlr.isVoicePlaying);
            // IndexOf finds first occurrences, so csh-2 was not played at the earlier request.
            // That request only logged the message, and this call, made after the flag cleared,
            // plays it.
            audioCtrlr.PlayVoice("csh-2", 1f);
            string log = play.Log.ToString();
            Assert.Contains("Audio is playing now!", log);
            Assert.True(log.IndexOf("sound csh-2") > log.IndexOf("Audio is playing now!"), log);
        }

        [Fact]
        public void AnEffectReplacesThePlayingOneAndStops()
        {
            using Play play = new Play();
            new GameObject("Audio").AddComponent<audioCtrlr>();
            // Unlike voices, a second effect replaces the first: both names are logged and the
            // flag stays set.
            audioCtrlr.PlayFX("error", 1f, true);
            audioCtrlr.PlayFX("Finish", 1f, true);
            play.Run("wait 1");
            Assert.True(audioCtrlr.isFXPlaying);
            Assert.Contains("sound error", play.Log.ToString());
            Assert.Contains("sound Finish", play.Log.ToString());
            // StopFX clears the flag within 0.1 s.
            audioCtrlr.StopFX();
            play.Run("wait 0.1");
            Assert.False(audioCtrlr.isFXPlaying);
        }

        /// <summary>
        /// A 0.5 by 0.5 quad whose 50 by 50 texture is opaque only in its middle 20 by 20: the
        /// outline is a ring 5 pixels wide around that square, in a 60 by 60 sprite.
        /// </summary>
        static Texture2D Outline(bool hollow)
        {
            GameObject quad = new GameObject("Quad");
            Mesh mesh = new Mesh();
            // The vertices span -0.25 to 0.25 and the UVs 0 to 1, so the whole texture covers the
            // 0.5-unit quad.
            mesh.vertices = new[] { new Vector3(-0.25f, -0.25f), new Vector3(0.25f, -0.25f), new Vector3(0.25f, 0.25f), new Vector3(-0.25f, 0.25f) };
            mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            quad.AddComponent<MeshFilter>().sharedMesh = mesh;
            Texture2D art = new Texture2D(50, 50);
            for (int i = 0; i < 50; i++)
                for (int j = 0; j < 50; j++)
                    art.SetPixel(i, j, i >= 15 && i < 35 && j >= 15 && j < 35 ? Color.white : Color.clear);
            MeshRenderer renderer = quad.AddComponent<MeshRenderer>();
            renderer.material = new Material(Shader.Find("Sprites/Default")) { mainTexture = art };
            // With the mesh at order 3, the assertion below requires the outline sprite to be one
            // order beneath it.
            renderer.sortingOrder = 3;
            GameObject outline = new GameObject("Outline");
            // The object stays inactive while the prototype and color are set, so both are in
            // place when it is activated.
            outline.SetActive(false);
            MeshOutline script = outline.AddComponent<MeshOutline>();
            script.isEmptyInside = hollow;
            Player.Kit.Set(script, "m_MeshRendererPrototype", renderer);
            Player.Kit.Set(script, "m_Color", Color.red);
            outline.SetActive(true);
            // The wait lets the outline build its "res" child sprite.
            Player.Host.Execute("wait 0.1");
            SpriteRenderer sprite = outline.transform.Find("res").GetComponent<SpriteRenderer>();
            Assert.Equal(2, sprite.sortingOrder);
            return sprite.sprite.texture;
        }

        [Fact]
        public void TheOutlineSurroundsTheOpaquePartOfTheMesh()
        {
            using Play play = new Play();
            // Texture pixel 15 lands at 20 in the 60-wide sprite, so the opaque square covers 20
            // to 39 and the 5-pixel ring 15 to 44. (17, 30) falls in the ring, (10, 30) lies
            // outside it and (2, 2) is a corner, while the filled middle (30, 30) is red.
            Texture2D result = Outline(false);
            Assert.Equal((60, 60), (result.width, result.height));
            Assert.Equal(Color.red, result.GetPixel(30, 30));
            Assert.Equal(Color.red, result.GetPixel(17, 30));
            Assert.Equal(Color.clear, result.GetPixel(10, 30));
            Assert.Equal(Color.clear, result.GetPixel(2, 2));
            // With isEmptyInside set, only the ring is drawn: the middle is clear and (17, 30)
            // stays red.
            result = Outline(true);
            Assert.Equal(Color.clear, result.GetPixel(30, 30));
            Assert.Equal(Color.red, result.GetPixel(17, 30));
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void AGlowOverAMeshOfTwoMaterialsPulsesWithOneTweenEach()
        {
            using Play play = new Play();
            GameObject quad = new GameObject("Quad");
            // The mesh is empty; only the two materials matter for the glow.
            quad.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            MeshRenderer renderer = quad.AddComponent<MeshRenderer>();
            renderer.materials = new[] { new Material(Shader.Find("Sprites/Default")), new Material(Shader.Find("Sprites/Default")) };
            BackLighting glow = new GameObject("Glow").AddComponent<BackLighting>();
            // The prototype is set before the wait, so the glow finds it when it sets itself up.
            Player.Kit.Set(glow, "m_MeshRendererPrototype", renderer);
            play.Run("wait 0.1");
            glow.DoMeshColor(true, 0.5f);
            // DOTween.Kill returns how many tweens it stopped, so each material must have had
            // exactly one live pulse tween.
            play.Run("wait 2.9");
            foreach (Material material in glow.GetComponent<MeshRenderer>().materials)
                Assert.Equal(1, DG.Tweening.DOTween.Kill(material));
        }

        [Fact]
        public void TheDrawnMeshFollowsItsMarkers()
        {
            using Play play = new Play();
            GameObject holder = new GameObject("Holder");
            holder.SetActive(false);
            GameObject sample = new GameObject("Sample");
            sample.transform.SetParent(holder.transform);
            DrawMesh draw = new GameObject("DrawMesh").AddComponent<DrawMesh>();
            // The points parent starts empty and the sample sits under an inactive holder. The
            // lookup of child "3" below expects `DrawMesh` to fill Points with named markers.
            Player.Kit.Set(draw, "m_PointParent", new GameObject("Points").transform);
            Player.Kit.Set(draw, "m_PointSample", sample);
            play.Run("wait 0.1");
            Mesh mesh = GameObject.Find("Result").GetComponent<MeshFilter>().sharedMesh;
            // 11 vertices and 33 indices, that is 11 triangles.
            Assert.Equal(11, mesh.vertices.Length);
            Assert.Equal(33, mesh.triangles.Length);
            // Moving marker "3" changes vertex 2 after the next update.
            GameObject.Find("Points").transform.Find("3").position = new Vector3(2, 1, 0);
            play.Run("wait 0.1");
            Assert.Equal(new Vector3(2, 1, 0), GameObject.Find("Result").GetComponent<MeshFilter>().sharedMesh.vertices[2]);
            Assert.DoesNotContain("error:", play.Log.ToString());
        }
    }
}
