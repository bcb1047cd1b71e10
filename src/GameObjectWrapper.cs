using UnityEngine;

public class GameObjectWrapper : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Exposes activeSelf as a property so UI bindings can toggle the object.
	/// </summary>
	public bool isActive
	{
		set
		{
			this.gameObject.SetActive(value);
		}
		get
		{
			return this.gameObject.activeSelf;
		}
	}
}
