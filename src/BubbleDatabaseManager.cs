using UnityEngine;
using System.Xml.Serialization;
using SolneDex.Bubble.Play;
using SolneDex;

/// <summary>
/// Bubble database manager.
/// </summary>
public class BubbleDatabaseManager : MonoBehaviour{
	public BubbleDatabaseManager ()
	{
		
	}
}
