// Stand-in for the NotificationCenter script: a kept-across-scenes object that sends named
// messages to the components that observe them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Observers' methods take no argument, so a notification is a plain SendMessage of its name to
/// each observer's object.
/// </summary>
public class NotificationCenter : MonoBehaviour {
	static NotificationCenter center;
	readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	/// <summary>The shared center, created on first use (and again after it was destroyed).</summary>
	public static NotificationCenter DefaultCenter {
		get {
			if (!center) {
				GameObject go = new GameObject("Default Notification Center");
				center = go.AddComponent<NotificationCenter>();
				DontDestroyOnLoad(go);
			}
			return center;
		}
	}

	public void AddObserver(Component observer, string name) {
		if (!observers.TryGetValue(name, out List<Component> list))
			observers[name] = list = new List<Component>();
		if (!list.Contains(observer))
			list.Add(observer);
	}

	public void RemoveObserver(Component observer, string name) {
		if (observers.TryGetValue(name, out List<Component> list))
			list.Remove(observer);
	}

	/// <summary>Sends name once to each live observer's object; destroyed observers are dropped.</summary>
	public void PostNotification(Component sender, string name) {
		if (!observers.TryGetValue(name, out List<Component> list))
			return;
		list.RemoveAll(o => !o);
		HashSet<GameObject> sent = new HashSet<GameObject>();
		foreach (Component o in list.ToArray())
			if (o && sent.Add(o.gameObject))
				o.gameObject.SendMessage(name, SendMessageOptions.DontRequireReceiver);
	}
}
