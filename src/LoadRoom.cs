using System;
using UnityEngine;

[Serializable]
public partial class LoadRoom : MonoBehaviour
{
	public string filePath;
	
	public GameObject tile;
	public GameObject edge;
	public GameObject wall;

	public LoadRoom()
	{
		filePath = string.Empty;
	}

	public void Start()
	{
		StartCoroutine(ImportFromFile(filePath, ProcessMapData));
	}
	
	public void Update()
	{
	}

	/// <summary>
	/// Reads a file relative to Application.dataPath through a file URL and hands its whole text to
	/// cb once the download finishes.
	/// </summary>
	public System.Collections.IEnumerator ImportFromFile(object relativePath, Action<string> cb)
	{
		string url = "file://" + Application.dataPath + "/" + relativePath;
		WWW download = new WWW(url);
		yield return download;
		cb.Invoke(download.text);
	}
}
