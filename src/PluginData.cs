using UnityEngine;

/// <summary>
/// Empty component; it does nothing at runtime.
/// </summary>
public class PluginData : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		
	}
	
	void Start () {
		
	}
}
