/*
 * Times three loops of count iterations each with the real-time clock and logs the elapsed seconds
 * to 20 decimal places; Test1 and Test2 have empty loop bodies, and Test3 writes a field on each
 * pass.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class test : MonoBehaviour
{
	public int count = 100000000;
	private float GLOBALF;

	private void Test1()
	{
		var now = Time.realtimeSinceStartup;
		for (var j = 0; j < count; j++)
		{
		}

		Debug.Log($"Test 1 time {Time.realtimeSinceStartup - now:F20}");
	}

	private void Test2()
	{
		var now = Time.realtimeSinceStartup;
		for (var j = 0; j < count; j++)
		{
		}

		Debug.Log($"Test 2 time {Time.realtimeSinceStartup - now:F20}");
	}
	
	private void Test3()
	{
		var now = Time.realtimeSinceStartup;
		for (var j = 0; j < count; j++)
		{
			GLOBALF = 1f;
		}

		Debug.Log($"Test 3 time {Time.realtimeSinceStartup - now:F20}");
	}
}
