/*
 * Helpers the scene builders use to set up a scene in code. They create empty objects placed in
 * world coordinates and use reflection to fill private serialized fields. They also make blank
 * sprites sized in world units, clickable boxes, Spine skeletons with placeholder data, and the
 * orthographic main camera that every registered build creates first.
 */
using System;
using System.Reflection;
using Spine.Unity;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// What the scene builders share: objects, serialized fields set as Unity's loader would,
    /// blank placeholder art and skeletons.
    /// </summary>
    public static class Kit
    {
        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            // Parenting keeps local values, then the world position is overwritten, so x and y are
            // world coordinates wherever the parent sits.
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// Sets a field, private or inherited, by name.
        /// </summary>
        public static T Set<T>(T target, string field, object value)
        {
            // GetField with Instance flags does not return a base class's private fields, so the
            // loop walks up BaseType to the first class that declares the field; the target is
            // returned so calls can be chained.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }
            // No class in the chain declares the field, so a misspelt name stops the build at
            // once.
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        /// <summary>
        /// A sprite over a blank texture, width and height in world units.
        /// </summary>
        public static Sprite Sprite(string name, float width = 1, float height = 1)
        {
            // At 100 pixels per unit, width and height become pixel counts, truncated and at least
            // 1: width 1.5 gives 150 pixels (1.5 units), and width 0.001 gives 1 pixel.
            Texture2D texture = new Texture2D(Math.Max(1, (int)(width * 100)), Math.Max(1, (int)(height * 100)));
            // The pivot is the centre, so the sprite is centred on its object.
            Sprite sprite = UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
            sprite.name = name;
            return sprite;
        }

        public static SpriteRenderer Renderer(GameObject go, float width = 1, float height = 1)
        {
            SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite(go.name, width, height);
            return renderer;
        }

        public static Sprite[] Sprites(string name, int count)
        {
            Sprite[] sprites = new Sprite[count];
            // Names are the given name plus the index, so Sprites("Money", 6) gives Money0 to
            // Money5.
            for (int i = 0; i < count; i++)
                sprites[i] = Sprite(name + i);
            return sprites;
        }

        /// <summary>
        /// A clickable object: a blank sprite with a box collider.
        /// </summary>
        public static GameObject Clickable(string name, Transform parent, float x, float y, float size = 1)
        {
            GameObject go = Obj(name, parent, x, y);
            Renderer(go, size, size);
            // The collider has the same size as the sprite, so ScreenPoint lands in the middle of
            // what is drawn.
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
            return go;
        }

        public static SkeletonAnimation Skeleton(string name, SkeletonDataAsset data, Transform parent = null, float x = 0, float y = 0)
        {
            SkeletonAnimation skeleton = Obj(name, parent, x, y).AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = data;
            return skeleton;
        }

        public static SkeletonAnimation Skeleton(string name, Transform parent = null, float x = 0, float y = 0)
        {
            // Without data supplied, the skeleton gets placeholder data named after the object.
            return Skeleton(name, SkeletonDataAsset.Placeholder(name), parent, x, y);
        }

        public static void MainCamera()
        {
            GameObject go = Obj("Main Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            Camera camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            // Orthographic size 5 shows 10 world units from top to bottom around the origin; the
            // MainCamera tag is what lets Camera.main find this camera.
            camera.orthographicSize = 5;
        }
    }
}
