/*
 * Marks its GameObject to persist across scene loads on Awake.
 */
using UnityEngine;
using Peldevio;

public class Singleton : MonoBehaviour
{
	public Singleton() {}

	private void Awake() 
	{
		DontDestroyOnLoad (this);
	}
}
