/*
 * Declares closed, serializable subclasses of UnityEngine.Events.UnityEvent, one per argument type
 * list. Unity serializes and shows in the inspector only such concrete event types, not an open
 * generic UnityEvent field, so a component declares a field of one of these classes to get an
 * event whose listeners can be wired in the editor. Each class adds no members. Its region title
 * lists the argument types in order, and Invoke passes that many arguments to every listener.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEvents
{
	#region object, bool, object, int
	/// <summary>
	/// This first group types the second argument as bool and the third as object, varying only the
	/// last argument's type.
	/// </summary>
	[Serializable]
	public class OBOI : UnityEvent<object, bool, object, int> { }
	#endregion

	#region object, bool, object, string
	[Serializable]
	public class OBOS : UnityEvent<object, bool, object, string> { }
	#endregion

	#region object, bool, object, bool
	[Serializable]
	public class OBOB : UnityEvent<object, bool, object, bool> { }
	#endregion

	#region object, bool, object, object
	[Serializable]
	public class OBOO : UnityEvent<object, bool, object, object> { }
	#endregion

	#region object, object, float, float
	/// <summary>
	/// From here each four-argument class starts with two object arguments; the third and fourth
	/// types step through float, int, string, bool and object in turn.
	/// </summary>
	[Serializable]
	public class OOFF : UnityEvent<object, object, float, float> { }
	#endregion

	#region object, object, float, int
	[Serializable]
	public class OOFI : UnityEvent<object, object, float, int> { }
	#endregion

	#region object, object, float, string
	[Serializable]
	public class OOFS : UnityEvent<object, object, float, string> { }
	#endregion

	#region object, object, float, bool
	[Serializable]
	public class OOFB : UnityEvent<object, object, float, bool> { }
	#endregion

	#region object, object, float, object
	[Serializable]
	public class OOFO : UnityEvent<object, object, float, object> { }
	#endregion

	#region object, object, int, float
	[Serializable]
	public class OOIF : UnityEvent<object, object, int, float> { }
	#endregion

	#region object, object, int, int
	[Serializable]
	public class OOII : UnityEvent<object, object, int, int> { }
	#endregion

	#region object, object, int, string
	[Serializable]
	public class OOIS : UnityEvent<object, object, int, string> { }
	#endregion

	#region object, object, int, bool
	[Serializable]
	public class OOIB : UnityEvent<object, object, int, bool> { }
	#endregion

	#region object, object, int, object
	[Serializable]
	public class OOIO : UnityEvent<object, object, int, object> { }
	#endregion

	#region object, object, string, float
	[Serializable]
	public class OOSF : UnityEvent<object, object, string, float> { }
	#endregion

	#region object, object, string, int
	[Serializable]
	public class OOSI : UnityEvent<object, object, string, int> { }
	#endregion

	#region object, object, string, string
	[Serializable]
	public class OOSS : UnityEvent<object, object, string, string> { }
	#endregion

	#region object, object, string, bool
	[Serializable]
	public class OOSB : UnityEvent<object, object, string, bool> { }
	#endregion

	#region object, object, string, object
	[Serializable]
	public class OOSO : UnityEvent<object, object, string, object> { }
	#endregion

	#region object, object, bool, float
	[Serializable]
	public class OOBF : UnityEvent<object, object, bool, float> { }
	#endregion

	#region object, object, bool, int
	[Serializable]
	public class OOBI : UnityEvent<object, object, bool, int> { }
	#endregion

	#region object, object, bool, string
	[Serializable]
	public class OOBS : UnityEvent<object, object, bool, string> { }
	#endregion

	#region object, object, bool, bool
	[Serializable]
	public class OOBB : UnityEvent<object, object, bool, bool> { }
	#endregion

	#region object, object, bool, object
	[Serializable]
	public class OOBO : UnityEvent<object, object, bool, object> { }
	#endregion

	#region object, object, object, float
	[Serializable]
	public class OOOF : UnityEvent<object, object, object, float> { }
	#endregion

	#region object, object, object, int
	[Serializable]
	public class OOOI : UnityEvent<object, object, object, int> { }
	#endregion

	#region object, object, object, string
	[Serializable]
	public class OOOS : UnityEvent<object, object, object, string> { }
	#endregion

	#region object, object, object, bool
	[Serializable]
	public class OOOB : UnityEvent<object, object, object, bool> { }
	#endregion

	#region object, object, object, object
	/// <summary>
	/// With all four arguments typed as object, listeners must cast each value themselves.
	/// </summary>
	[Serializable]
	public class OOOO : UnityEvent<object, object, object, object> { }
	#endregion

	#region int
	/// <summary>
	/// The one-argument int and float events let an inspector-bound listener taking that type
	/// receive the invoked value dynamically.
	/// </summary>
	[Serializable]
	public class I : UnityEvent<int> { }
	#endregion

	#region float
	[Serializable]
	public class F : UnityEvent<float> { }
	#endregion

}
