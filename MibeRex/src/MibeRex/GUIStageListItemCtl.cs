/*
 * List entry that shows a stage name between tildes. On start it stores the name in
 * GameManager.stageName and loads the MibeRex scene through the loading screen.
 */
using MibeRex;
using UnityEngine;

namespace MibeRex
{
	public class GUIStageListItemCtl : MonoBehaviour
	{
		public UnityEngine.UI.Text m_stageNameText;
		
		private string m_stageName;
		
		public void Init( string stageName )
		{
			m_stageName = stageName;
			
			m_stageNameText.text = "~" + m_stageName + "~";
		}
		
		public void OnStartGame()
		{
			// The name is stored before loading so that the new scene can read it.
			GameManager.stageName = m_stageName;
		
			GUILoadingCtrl.LoadLevel( "MibeRex" );
		}
		
		// Use this for initialization
		void Start ()
		{			
		}
	
		// Update is called once per frame
		void Update () 
		{			
		}
	}
}
