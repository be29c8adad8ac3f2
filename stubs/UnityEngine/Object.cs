// Stand-in for UnityEngine.Object (not Unity itself): a name, and equality that takes a destroyed
// object as null, plus Instantiate, Destroy, DontDestroyOnLoad and FindObjectOfType.
using System;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal virtual bool Alive { get { return !destroyed; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || !a.Alive;
			bool bNull = ReferenceEquals(b, null) || !b.Alive;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied; Unity copies any Object.
			return ((GameObject)original).Clone(null);
		}

		/// <summary>
		/// Destroys at once, where Unity delays destruction until after the current frame's Update
		/// loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go) go.DestroyTree();
			else obj.destroyed = true;
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (MonoBehaviour script in Engine.scripts)
			{
				if (script.Alive && type.IsInstanceOfType(script) && script.gameObject.activeInHierarchy) return script;
			}
			return null;
		}
	}
}
