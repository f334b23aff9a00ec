using System;
using UnityEngine;

[Serializable]
public class LoadRoom : MonoBehaviour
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
	/// One line per row, top row first: '.' places a tile, '+' an edge and '#' a wall; any other
	/// character leaves the cell empty. Column c of row r is placed at (c, -r, 0).
	/// </summary>
	public void ProcessMapData(string data)
	{
		string[] rows = data.Split('\n');
		for (int r = 0; r < rows.Length; r++)
		{
			string row = rows[r].TrimEnd('\r');
			for (int c = 0; c < row.Length; c++)
			{
				GameObject prefab = row[c] == '.' ? tile : row[c] == '+' ? edge : row[c] == '#' ? wall : null;
				if (prefab != null)
				{
					UnityEngine.Object.Instantiate(prefab, new Vector3(c, -r, 0), Quaternion.identity);
				}
			}
		}
	}

	/// <summary>
	/// Reads a file relative to Application.dataPath through a file URL and hands its whole text to
	/// cb once the download finishes. A failed download is logged instead.
	/// </summary>
	public System.Collections.IEnumerator ImportFromFile(object relativePath, Action<string> cb)
	{
		string url = "file://" + Application.dataPath + "/" + relativePath;
		WWW download = new WWW(url);
		yield return download;
		if (download.error != null)
			Debug.LogError(download.error);
		else
			cb.Invoke(download.text);
	}
}
