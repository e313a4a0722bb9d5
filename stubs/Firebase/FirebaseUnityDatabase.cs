// Stand-in for the plugin's Firebase database object: a JSON tree saved as one file; loads answer by request id.
using System.Collections.Generic;
using System.IO;

namespace FirebaseStandIn
{
	public class FirebaseUnityDatabase
	{
		public const string DataIsNull = "ERR_DATA_IS_NULL";
		public const string DatabaseIsNotValid = "ERR_DATABASE_IS_NOT_VALID";

		readonly string m_file;
		readonly Dictionary<string, object> m_root;
		readonly bool m_valid = true;
		readonly Dictionary<int, string> m_results = new Dictionary<int, string>();
		string m_myPath = "";
		int m_lastRequest;

		public FirebaseUnityDatabase(string file)
		{
			m_file = file;
			m_root = new Dictionary<string, object>();
			if (!File.Exists(file))
				return;
			try
			{
				m_root = (Dictionary<string, object>)StandInJson.Parse(File.ReadAllText(file));
			}
			catch (System.Exception)
			{
				m_valid = false;
			}
		}

		public void SetMyDatabase(string path) { m_myPath = path; }

		public FirebaseDatabaseReference getMyDatabase() { return new FirebaseDatabaseReference(); }

		public int LoadDataFromMainDatabase(string path) { return Load(path); }

		public int LoadDataFromMyDatabase(string path) { return Load(Join(m_myPath, path)); }

		// null while the answer is on its way; then the JSON text or an error string, handed out once.
		public string PopLoadDataResult(int requestId)
		{
			string result;
			if (!m_results.TryGetValue(requestId, out result))
				return null;
			m_results.Remove(requestId);
			return result;
		}

		public void UpdateChildrenToMainDatabase(string json, string path) { Update(path, json); }

		public void UpdateChildrenToMyDatabase(string json, string path) { Update(Join(m_myPath, path), json); }

		// Test hook: the JSON text at a path of the whole tree, or null.
		public string Read(string path)
		{
			object node = Find(path);
			return node == null ? null : StandInJson.Write(node);
		}

		int Load(string path)
		{
			int id = ++m_lastRequest;
			string text = m_valid ? (Read(path) ?? DataIsNull) : DatabaseIsNotValid;
			StandIns.Later(() => m_results[id] = text);
			return id;
		}

		void Update(string path, string json)
		{
			if (!m_valid)
				return;
			Dictionary<string, object> node = m_root;
			foreach (string key in Split(path))
			{
				Dictionary<string, object> child;
				object o;
				if (!node.TryGetValue(key, out o) || (child = o as Dictionary<string, object>) == null)
					node[key] = child = new Dictionary<string, object>();
				node = child;
			}
			foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)StandInJson.Parse(json))
			{
				if (kv.Value == null)
					node.Remove(kv.Key);
				else
					node[kv.Key] = kv.Value;
			}
			File.WriteAllText(m_file, StandInJson.Write(m_root));
		}

		object Find(string path)
		{
			object node = m_root;
			foreach (string key in Split(path))
			{
				Dictionary<string, object> d = node as Dictionary<string, object>;
				if (d == null || !d.TryGetValue(key, out node))
					return null;
			}
			Dictionary<string, object> dictionary = node as Dictionary<string, object>;
			return dictionary != null && dictionary.Count == 0 ? null : node;
		}

		static string[] Split(string path)
		{
			return (path ?? "").Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
		}

		static string Join(string a, string b)
		{
			return string.IsNullOrEmpty(b) ? a : a + "/" + b;
		}
	}

	// Stand-in for the Firebase database reference that getMyDatabase returns.
	public class FirebaseDatabaseReference
	{
		public void keepSynced(bool synced) { }
	}
}
