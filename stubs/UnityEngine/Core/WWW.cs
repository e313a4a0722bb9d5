// Stand-in for UnityEngine.WWW/WWWForm/AssetBundle: files are read, http goes to in-process servers by host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly Dictionary<string, string> m_fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { m_fields[fieldName] = value; }
	}

	public class AssetBundle : Object
	{
		/// <summary>
		/// Always empty whatever the type, unlike Unity, which returns the bundle's assets of that
		/// type.
		/// </summary>
		public Object[] LoadAllAssets(Type type) { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly Dictionary<string, Func<string, Dictionary<string, string>, string>> s_servers =
			new Dictionary<string, Func<string, Dictionary<string, string>, string>>(StringComparer.OrdinalIgnoreCase);

		public static void RegisterServer(string host, Func<string, Dictionary<string, string>, string> handler) { s_servers[host] = handler; }

		readonly string m_url;
		readonly Dictionary<string, string> m_form;
		readonly int m_frame = Time.frameCount;
		readonly bool m_bundle;
		bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		AssetBundle m_assetBundle;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) { m_url = url; m_form = form == null ? null : form.m_fields; }
		WWW(string url, bool bundle) : this(url) { m_bundle = bundle; }
		/// <summary>
		/// The version is ignored and nothing is cached, unlike Unity, which reuses a cached bundle
		/// of the same version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, true); }

		void Complete()
		{
			if (m_done || Time.frameCount <= m_frame) return;
			m_done = true;
			try
			{
				if (m_url.StartsWith("http://") || m_url.StartsWith("https://"))
				{
					Func<string, Dictionary<string, string>, string> h;
					if (!s_servers.TryGetValue(new Uri(m_url).Host, out h)) m_error = "Cannot resolve destination host";
					else m_bytes = Encoding.UTF8.GetBytes(h(m_url, m_form) ?? "");
				}
				else
				{
					string path = m_url.StartsWith("file://") ? m_url.Substring(7) : m_url;
					if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
					else m_error = "Couldn't open file " + path;
				}
			}
			catch (Exception e) { m_error = e.Message; }
			if (m_bundle && m_error == null) m_assetBundle = new AssetBundle();
		}

		public bool isDone { get { Complete(); return m_done; } }
		public override bool keepWaiting { get { return !isDone; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { Complete(); return m_error; } }
		public string text { get { Complete(); return Encoding.UTF8.GetString(m_bytes); } }
		public AssetBundle assetBundle { get { Complete(); return m_assetBundle; } }
		public void Dispose() { }
	}
}
