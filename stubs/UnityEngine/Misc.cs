// Stand-in for the Unity engine (UnityEngine): TextAsset, WWW (a real HTTP GET), the touch keyboard and the Android bridge, as on a desktop without them.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class TextAsset : Object {
		byte[] m_Bytes;
		public TextAsset() { m_Bytes = new byte[0]; }
		public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text {
			get {
				string s = System.Text.Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public override string ToString() { return text; }
	}

	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<byte[]> task;
		public readonly string url;
		public WWW(string url) {
			this.url = url;
			try { task = client.GetByteArrayAsync(url); }
			catch (Exception e) { task = Task.FromException<byte[]>(e); }
		}
		public bool isDone { get { return task.IsCompleted; } }
		public byte[] bytes { get { return task.IsCompleted && !task.IsFaulted && !task.IsCanceled ? task.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public void Dispose() { }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public class TouchScreenKeyboard {
		public static bool isSupported { get { return false; } }
		public static bool hideInput { get; set; }
		public string text { get; set; }
		public bool active { get; set; }
		/// <summary>
		/// done and wasCanceled always read true in this stub, so an opened keyboard counts as
		/// already cancelled at once; in Unity they turn true only once the user closes the
		/// keyboard.
		/// </summary>
		public bool done { get { return true; } }
		public bool wasCanceled { get { return true; } }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) {
			return new TouchScreenKeyboard { text = text };
		}
	}

	public class AndroidJavaObject : IDisposable {
		public AndroidJavaObject(string className, params object[] args) { throw new Exception("AndroidJavaObject is only supported on Android (" + className + ")."); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
