using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named broadcast between objects that do not hold each other. An observer registers a message
/// name (Define.MESSAGE) with the name of its handler method; NotifyObservers calls that method on
/// every registered object through GameObject.SendMessage, so the handler is found by name on any
/// component of the object, private ones too. Destroyed observers are dropped when met.
/// </summary>
public static class MessageManager
{
	#region Observer
	/// <summary>
	/// One registration: the handler method name on the observing object.
	/// </summary>
	private class Observer
	{
		public GameObject goObserver;
		public string strMethodName;
	}
	#endregion

	#region Variable
	private static Dictionary<string, List<Observer>> g_dtObserver = new Dictionary<string, List<Observer>>();
	#endregion

	#region Register
	/// <summary>
	/// Calls methodName on observer whenever message is sent. The same message, method and object
	/// are registered only once.
	/// </summary>
	public static void AddObserver(string message, string methodName, GameObject observer)
	{
		if (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(methodName) || observer == null)
		{
			return;
		}

		List<Observer> ltObserver;
		if (!g_dtObserver.TryGetValue(message, out ltObserver))
		{
			ltObserver = new List<Observer>();
			g_dtObserver.Add(message, ltObserver);
		}

		if (ltObserver.Exists(item => item.goObserver == observer && item.strMethodName == methodName))
		{
			return;
		}

		ltObserver.Add(new Observer { goObserver = observer, strMethodName = methodName });
	}

	/// <summary>
	/// Removes every registration of observer, whatever the message.
	/// </summary>
	public static void RemoveObserver(GameObject observer)
	{
		foreach (List<Observer> ltObserver in g_dtObserver.Values)
		{
			ltObserver.RemoveAll(item => item.goObserver == observer || item.goObserver == null);
		}
	}
	#endregion

	#region Notify
	/// <summary>
	/// Calls the handler of every observer of message, with no parameter.
	/// </summary>
	public static void NotifyObservers(string message)
	{
		Notify(message, null, false);
	}

	/// <summary>
	/// Calls the handler of every observer of message with param. A null param calls the handlers
	/// with no parameter, as NotifyObservers(message) does.
	/// </summary>
	public static void NotifyObservers<T>(string message, T param = default(T))
	{
		object value = param;
		Notify(message, value, value != null);
	}

	/// <summary>
	/// Sends to a copy of the list, so handlers may add or remove observers while it runs.
	/// </summary>
	private static void Notify(string message, object param, bool hasParam)
	{
		List<Observer> ltObserver;
		if (string.IsNullOrEmpty(message) || !g_dtObserver.TryGetValue(message, out ltObserver))
		{
			return;
		}

		ltObserver.RemoveAll(item => item.goObserver == null);

		Observer[] arrObserver = ltObserver.ToArray();
		for (int i = 0; i < arrObserver.Length; i++)
		{
			GameObject goObserver = arrObserver[i].goObserver;
			if (goObserver == null)
			{
				continue;
			}

			if (hasParam)
			{
				goObserver.SendMessage(arrObserver[i].strMethodName, param, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				goObserver.SendMessage(arrObserver[i].strMethodName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	#endregion
}
