// Stand-in for UnityEngine's WWW, JsonUtility, UnityEngine.Analytics and the Android Java bridge (Unity engine, not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    // A real HTTP GET started on construction; `yield return www` waits until it is done.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        byte[] data = new byte[0];
        string failure;
        volatile bool done;

        public WWW(string url)
        {
            this.url = url;
            _ = Fetch();
        }

        async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url, cancel.Token))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { failure = e.Message; }
            finally { done = true; }
        }

        public string url { get; private set; }
        public override bool keepWaiting { get { return !done; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }

        // A new texture from the bytes each time; an 8x8 one when they are no image.
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                return tex.LoadImage(bytes) ? tex : new Texture2D(8, 8);
            }
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public void Dispose() { if (!done) cancel.Cancel(); }
    }

    // Public and [SerializeField] fields (not [NonSerialized]) of the object and of nested
    // [Serializable] classes and structs, arrays and lists; engine objects and dictionaries are left out.
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    WriteObject(writer, obj, obj.GetType(), 0);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            Type type = typeof(T);
            if (string.IsNullOrEmpty(json)) return default(T);
            if (type.IsPrimitive || type == typeof(string) || type.IsArray || type.IsAbstract) throw new ArgumentException("JSON must represent an object type.");
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                object result = New(type);
                Fill(result, doc.RootElement, 0);
                return (T)result;
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType))
                        yield return f;
        }

        static bool Plain(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string); }

        static bool Composite(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsValueType ? !t.IsPrimitive && !t.IsEnum : t.IsDefined(typeof(SerializableAttribute), false);
        }

        static Type Element(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static bool Supported(Type t)
        {
            Type e = Element(t);
            if (e != null) return Element(e) == null && (Plain(e) || Composite(e));
            return Plain(t) || Composite(t);
        }

        // A new instance, through its parameterless constructor when it has one (Instantiate's copies use it too).
        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
                foreach (FieldInfo f in Fields(type))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type type, int depth)
        {
            Type e = Element(type);
            if (e != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (object item in (IEnumerable)v) WriteValue(w, item, e, depth);
                w.WriteEndArray();
            }
            else if (type == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (type == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (type == typeof(float)) w.WriteNumberValue((float)v);
            else if (type == typeof(double)) w.WriteNumberValue((double)v);
            else if (type == typeof(char)) w.WriteNumberValue((char)v);
            else if (type.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (type == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (type.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else WriteObject(w, v ?? New(type), type, depth + 1);
        }

        static void Fill(object obj, JsonElement json, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
                if (json.TryGetProperty(f.Name, out JsonElement value) && TryRead(value, f.FieldType, f.GetValue(obj), depth, out object result))
                    f.SetValue(obj, result);
        }

        // A mismatched value leaves the field as it was.
        static bool TryRead(JsonElement json, Type type, object current, int depth, out object result)
        {
            result = null;
            try
            {
                Type e = Element(type);
                if (e != null)
                {
                    if (json.ValueKind != JsonValueKind.Array) return false;
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                    foreach (JsonElement item in json.EnumerateArray())
                        list.Add(TryRead(item, e, null, depth, out object r) ? r : (e.IsValueType || e == typeof(string) ? Default(e) : New(e)));
                    if (type.IsArray) { Array a = Array.CreateInstance(e, list.Count); list.CopyTo(a, 0); result = a; }
                    else result = list;
                    return true;
                }
                if (type == typeof(string))
                {
                    if (json.ValueKind != JsonValueKind.String) return false;
                    result = json.GetString();
                    return true;
                }
                if (type == typeof(bool))
                {
                    if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False) { result = json.GetBoolean(); return true; }
                    return false;
                }
                if (type.IsPrimitive || type.IsEnum)
                {
                    if (json.ValueKind != JsonValueKind.Number) return false;
                    Type t = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                    object n = t == typeof(float) || t == typeof(double) ? json.GetDouble() : (object)json.GetDecimal();
                    result = type.IsEnum ? Enum.ToObject(type, Convert.ChangeType(n, t)) : Convert.ChangeType(n, t);
                    return true;
                }
                if (json.ValueKind != JsonValueKind.Object) return false;
                result = current ?? New(type);
                Fill(result, json, depth + 1);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException || ex is InvalidOperationException)
            {
                return false;
            }
        }

        static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    // A stand-in Android device on which no other app is installed: the activity, its package
    // manager and a launch intent for this app only; any other member throws as a missing one would.
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string methodName, params object[] args) { return Return<T>(Device(methodName, args, false)); }
        public T GetStatic<T>(string fieldName) { return Return<T>(Device(fieldName, null, true)); }
        public void Dispose() { }

        static T Return<T>(object value) { return value == null ? default(T) : (T)value; }

        object Device(string member, object[] args, bool isStatic)
        {
            string arg = args != null && args.Length > 0 ? args[0] as string : null;
            switch (className + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.app.Activity.getPackageName":
                    return Application.identifier;
                case "android.content.pm.PackageManager.getLaunchIntentForPackage":
                    return arg == Application.identifier ? new AndroidJavaObject("android.content.Intent") : null;
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "") + "member " + member + " in " + className);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, TooManyItems, InvalidData }

    // Keeps what it is sent in Sent (cleared by EngineHost.Reset).
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Sent = new List<KeyValuePair<string, Dictionary<string, object>>>();

        static Analytics() { EngineHost.Resetting += () => Sent.Clear(); }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            if (eventData != null && eventData.Count > 10) return AnalyticsResult.TooManyItems;
            Sent.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}
