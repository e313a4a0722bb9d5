// Stand-in for the Java plugin com.eldetra.firebaseunitylibrary.FirebaseUnityManager: hands out the auth and database.
namespace FirebaseStandIn
{
	public class FirebaseUnityManager
	{
		readonly FirebaseUnityAuth m_auth = new FirebaseUnityAuth();
		readonly FirebaseUnityDatabase m_database = new FirebaseUnityDatabase(StandIns.DataFile("standin_firebase.json"));

		public FirebaseUnityManager getInstance() { return this; }
		public FirebaseUnityAuth GetFirebaseUnityAuth() { return m_auth; }
		public FirebaseUnityDatabase GetFirebaseUnityDatabase() { return m_database; }
	}
}
