using System;
using System.Linq;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Scripting;

using TMPro;

using Debug = UnityEngine.Debug;
using Component = UnityEngine.Component;
using Object = UnityEngine.Object;
using Matrix4x4 = UnityEngine.Matrix4x4;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// Static helper collection; every member is static and shared state (delayed executors, scratch
/// lists, corners) lives in static fields, so callers on other threads must not touch those parts.
/// </summary>
public class Utils {
	public static bool IsSquareScreen() {
		float lo = 0.9f;
		// Range is 0.9 to 1.11 of width/height; e.g. 1024x768 gives 1.33 and is not square.
		float hi = 1.11f; //bit bigger since some small screens e.g. iPhone 5 are 568 px wide
		float aspectRatio = (float)Screen.width / Screen.height;

		if (aspectRatio > lo && aspectRatio < hi) {
			return true;
		}
		return false;
	}

	public static bool IsStandalone() {
		return true;
	}

	public static bool IsTablet() {
		bool isTablet = false;
		// Without a reported dpi the diagonal stays 5, so such devices count as tablets only
		// through the model name.
		double aspectDiagInInch = 5;
		if (Screen.dpi > 0) {
			// Pixel diagonal divided by dots per inch; e.g. 2048x1536 at 264 dpi is 2560/264,
			// about 9.7, so a tablet.
			aspectDiagInInch = Math.Sqrt(Screen.width*Screen.width+Screen.height*Screen.height) / Screen.dpi;
		}

		if (aspectDiagInInch > 7 || (SystemInfo.deviceModel.Contains("iPad"))) {
			isTablet = true;
		}

		return isTablet;
	}

	public static bool IsKeyboardConnected() {
		bool retVal = false;
		//check if has touch support, because workaround with inputproviders would else return false on touch devices
		if (!Input.touchSupported) {
			retVal = true;
		} else {
			//on touch devices a keyboard is assumed if a mouse is present
			retVal = Input.mousePresent;
		}

		return retVal;
	}

	public static bool IsControllerConnected() {
		string[] names = Input.GetJoystickNames();
		for (int x = 0; x < names.Length; x++) {
			if (!string.IsNullOrEmpty(names[x])) {
				string nameLower = names[x].ToLower();
				// Only controllers whose reported names mention Xbox or PlayStation count; others
				// are ignored.
				if (nameLower.Contains("xbox") || nameLower.Contains("x-box") || nameLower.Contains("playstation") || nameLower.Contains("play-station")) {
					return true;
				}
			}
		}

		return false;
	}

	public static bool IsTouchSupported() {
		return Input.touchSupported;
	}

	public static T DetectActiveControl<T>(T retValTouch, T retValKeyboard, T retValController, T retValUnknown) {
		// Controller is checked first, so it wins on a touch device with a gamepad attached.
		if (IsControllerConnected()) {
			return retValController;
		} else if (IsTouchSupported()) {
			return retValTouch;
		} else if (IsKeyboardConnected()) {
			return retValKeyboard;
		}

		return retValUnknown;
	}

	public static int DetectActiveControl(int unknown = -1) {
		if (IsControllerConnected()) {
			return 2; //joystick
		} else if (IsTouchSupported()) {
			return 0; //touch
		} else if (IsKeyboardConnected()) {
			return 1; //keyboard
		}

		return unknown;
	}

	public static bool IsLowMemDevice() {
		return false;
	}

	public static float Map(float valueOld, float fromOld, float toOld, float fromNew, float toNew, bool clamp = false) {
		if (clamp) {
			valueOld = Mathf.Clamp(valueOld, fromOld, toOld);
		}

		// Linear remap; e.g. 5 from 0..10 to 100..200 gives 150. Equal fromOld and toOld divide by
		// zero.
		return ((valueOld - fromOld) * (toNew - fromNew) / (toOld - fromOld)) + fromNew;
	}

	public static bool FloatEqual(float a, float b, float delta = 0.0001f) {
		return Mathf.Abs(a - b) < delta;
	}

	public static bool FloatEqual(double a, double b) {
		return (a - b) > -0.0001 && (a - b) < 0.0001;
	}

	public static GameObject GetFirstUiAtWorldPos(Vector2 worldPos, Camera cam, LayerMask layerMask, bool honorButtonInteractableStates = true) {
		return GetFirstUiAtWorldPos(new Vector3(worldPos.x, worldPos.y, 0), cam, layerMask, honorButtonInteractableStates);
	}

	public static GameObject GetFirstUiAtWorldPos(Vector3 worldPos, Camera cam, LayerMask layerMask, bool honorButtonInteractableStates = true) {
		PointerEventData pointer = new PointerEventData(EventSystem.current);
		// Z is dropped before projecting, so the given z has no effect on the screen point.
		pointer.position = cam.WorldToScreenPoint(new Vector3(worldPos.x, worldPos.y, 0));

		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointer, results);

		if (results.Count > 0) {
			foreach (RaycastResult result in results) {
				// Only hits whose layer bit is set in the mask are considered; results come sorted
				// front to back by the event system.
				if ((layerMask.value & (1 << result.gameObject.layer)) != 0) {

					//was there a valid ui at the position we clicked at
					if (!honorButtonInteractableStates || result.gameObject.GetComponent<Button>() == null) { //normal lickable and no buttons? return it!
						return result.gameObject;
					} else if (result.gameObject.GetComponent<Button>().interactable) { //it is a button and can be used, return it
						return result.gameObject;
					}
				}
			}
		}
		return null;
	}

	public static GameObject GetFirstUiAtPos(Vector2 uGuiCoordinates, LayerMask layerMask, bool honorButtonInteractableStates = true) {
		PointerEventData pointer = new PointerEventData(EventSystem.current);
		pointer.position = uGuiCoordinates;

		List<RaycastResult> results = new List<RaycastResult>();
		// Without an event system nothing is raycast and null is returned.
		if(EventSystem.current != null) {
			EventSystem.current.RaycastAll(pointer, results);

			if (results.Count > 0) {
				foreach (RaycastResult result in results) {
					if ((layerMask.value & (1 << result.gameObject.layer)) != 0) {

						//was there a valid ui at the position we clicked at
						if (!honorButtonInteractableStates || result.gameObject.GetComponent<Button>() == null) { //normal lickable and no buttons? return it!
							return result.gameObject;
						} else if (result.gameObject.GetComponent<Button>().interactable) { //it is a button and can be used, return it
							return result.gameObject;
						}
					}
				}
			}
		}

		return null;
	}

	public static bool IsObjectInLayerMask(LayerMask layerMask, GameObject obj) {
		return IsLayerInLayerMask(layerMask, obj.layer);
	}

	public static bool IsLayerInLayerMask(LayerMask layerMask, int layer) {
		return (layerMask.value & (1 << layer)) != 0;
	}

	public static void GetScriptsWithInterface<T>(out List<T> resultList, GameObject objectToSearch) where T : class {
		MonoBehaviour[] list = objectToSearch.GetComponents<MonoBehaviour>();

		resultList = new List<T>();
		foreach (MonoBehaviour mo in list) {
			if (mo is T) {
				resultList.Add(mo as T);
			}
		}
	}

	public static void GetScriptsWithInterfaceNonAlloc<T>(ref List<T> resultList, GameObject objectToSearch) where T : class {
		MonoBehaviour[] list = objectToSearch.GetComponents<MonoBehaviour>();

		// Caller owns the list; it is cleared and refilled, never replaced, so its capacity is
		// reused.
		resultList.Clear(); //clears only, due to nonalloc
		foreach (MonoBehaviour mo in list) {
			if (mo is T) {
				resultList.Add(mo as T);
			}
		}
	}

	public static T GetScriptWithInterface<T>(GameObject objectToSearch) where T : class {
		MonoBehaviour[] list = objectToSearch.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour mo in list) {
			if (mo is T) {
				return mo as T;
			}
		}

		return null;
	}

	/// <summary>
	/// Shared scratch list reused to avoid a new allocation per call; not reentrant.
	/// </summary>
	protected static List<MonoBehaviour> tmpGetScriptWithInterfaceNonAllocList = new List<MonoBehaviour>(10);
	public static T GetScriptWithInterfaceNonAlloc<T>(GameObject objectToSearch) where T : class {
		tmpGetScriptWithInterfaceNonAllocList.Clear();
		objectToSearch.GetComponents<MonoBehaviour>(tmpGetScriptWithInterfaceNonAllocList);
		// GetComponents fills the list in component order, so the first matching script wins.
		foreach (MonoBehaviour mo in tmpGetScriptWithInterfaceNonAllocList) {
			if (mo is T) {
				tmpGetScriptWithInterfaceNonAllocList.Clear(); //reset the tmp list
				return mo as T;
			}
		}

		return null;
	}

	public static float GetSign(float value) {
		if (value < 0) {
			return -1;
		} else if (value > 0) {
			return 1;
		} else {
			return 0;
		}
	}

	public static int GetSign(int value) {
		if (value < 0) {
			return -1;
		} else if (value > 0) {
			return 1;
		} else {
			return 0;
		}
	}

	public static string GetRandomString(int length) {
		string ret = "";

		char [] chars = {'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 
			'X', 'Y', 'Z', 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p','q', 'r',
			's', 't', 'u', 'v', 'w', 'x', 'y', 'z', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
		while (ret.Length < length) {
			// Integer Range excludes the upper bound, so every index is valid; 62 characters in
			// total.
			ret += chars [UnityEngine.Random.Range (0, chars.Length)];
		}

		return ret;
	}

	public static T PickRandomFrom<T>(List<T> list) {
		if (list != null && list.Count > 0) {
			// Integer overload of Range, upper bound exclusive, so Count itself is never returned.
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		return default (T);
	}

	public static T PickRandomFrom<T>(T[] array) {
		if (array != null && array.Length > 0) {
			return array[UnityEngine.Random.Range(0, array.Length)];
		}

		return default(T);
	}

	public static bool RandomResult(float likelyhood, float epsilon = 0.0001f) {
		// Values within epsilon of 1 or 0 skip the random draw, so 1.0 is always true and 0.0
		// always false.
		if (likelyhood > 1.0f - epsilon) {
			return true;
		}
		if (likelyhood < epsilon) {
			return false;
		}
		// Random.value lies in [0,1] inclusive.
		return UnityEngine.Random.value <= likelyhood;
	}

	/// <summary>
	/// Provide floats with any values, ratio will be taken according to the given relations.
	/// </summary>
	/// <returns>The result by index of the given ratios</returns>
	/// <param name="ratios">Ratios.</param>
	public static int RandomResultForRatios(params float[] ratios) {
		// A single ratio always picks index 0 even when it is zero or negative.
		if (ratios.Length == 1) { //single given
			return 0;
		}

		float sumRatios = ratios.Sum();
		// Example: ratios 1, 3 sum to 4; rand in [0,4] picks 0 up to 1 and 1 above, giving 25% and
		// 75%.
		float rand = UnityEngine.Random.value * sumRatios;
		float tmpTopRatio = 0.0f;
		for (int n = 0; n < ratios.Length; n++) {
			// Zero and negative ratios are skipped but negative values still lower the sum.
			if (ratios[n] > 0.0f) { //we can skip 0 ratios
				tmpTopRatio += ratios[n];

				if (rand <= tmpTopRatio) { //we hit
					return n;
				}
			}
		}

		// Reached only when no positive ratio covers rand, e.g. when all ratios are zero or the
		// array is empty.
		return -1; //unspecified error
	}

	public static Vector3 RandomVector3(Vector3 min, Vector3 max) {
		return new Vector3(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y), UnityEngine.Random.Range(min.z, max.z));
	}

	public static Vector3 RandomVector3(float min, float max) {
		return new Vector3(UnityEngine.Random.Range(min, max), UnityEngine.Random.Range(min, max), UnityEngine.Random.Range(min, max));
	}

	/// <summary>
	/// Gives a Vector with x, y and z with are smaller for better curve cutting
	/// for more details see http://forum.unity3d.com/threads/random-wander-ai-using-rigidbody-physics.70822/
	/// </summary>
	public static Vector3 RandomVector3Delta(float maxDeltaX, float maxDeltaY, float maxDeltaZ) {
		return new Vector3(UnityEngine.Random.Range(-maxDeltaX, maxDeltaX), UnityEngine.Random.Range(-maxDeltaY, maxDeltaY), UnityEngine.Random.Range(-maxDeltaZ, maxDeltaZ));
	}

	public static Vector2 RandomVector2(Vector2 min, Vector2 max) {
		return new Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
	}

	public static Vector2 RandomVector2(float min, float max) {
		return new Vector2(UnityEngine.Random.Range(min, max), UnityEngine.Random.Range(min, max));
	}
		
	public static float Random(float min, float max) {
		return UnityEngine.Random.Range(min, max);
	}

	/// <summary>
	/// Gives a Vector with x and y which are smaller for better curve cutting
	/// for more details see http://forum.unity3d.com/threads/random-wander-ai-using-rigidbody-physics.70822/
	/// </summary>
	public static Vector2 RandomVector2Delta(float maxDeltaX, float maxDeltaY) {
		return new Vector2(UnityEngine.Random.Range(-maxDeltaX, maxDeltaX), UnityEngine.Random.Range(-maxDeltaY, maxDeltaY));
	}

	// copied and changed from http://stackoverflow.com/questions/1064614/random-enum-function-in-c-sharp
	// allows random value generation, e.g. DieColor dieColor = RandomEnum<DieColor>();
	public static T RandomEnum<T>() where T : struct, IConvertible {
		//check actually T is an enum
		if(!typeof(T).IsEnum) {
			throw new ArgumentException("T must be an enumerated type");
		}

		var values = Enum.GetValues(typeof(T));

		return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
	}

	public static T RandomEnum<T>(System.Random rnd) where T : struct, IConvertible {
		//check actually T is an enum
		if (!typeof(T).IsEnum) {
			throw new ArgumentException("T must be an enumerated type");
		}

		var values = Enum.GetValues(typeof(T));

		return (T)values.GetValue(rnd.Next(values.Length)) ;
	}

	public static Vector2 FromAngle(float angleInDeg, float magnitude) {
		return new Vector2(Mathf.Cos(angleInDeg * Mathf.Deg2Rad), Mathf.Sin(angleInDeg * Mathf.Deg2Rad)) * magnitude;
	}

	public static int GetTimestamp() {
		// Seconds since 2020-01-01 counted from local midnight converted to UTC; fits int until
		// about 2088.
		DateTime birth1970 = new DateTime(2020, 1, 1, 0, 0, 0, 0).ToUniversalTime(); //seconds since beginning of these days, not 1970 for shorter numbers ;-) be greenrific!
		DateTime now = DateTime.Now.ToUniversalTime();
		return (int)now.Subtract(birth1970).TotalSeconds; //total seconds in UTC since 2020!
	}

	public static int GetTimestamp(float hoursToAdd = 0, float minutesToAdd = 0, int secondsToAdd = 0) {
		// Fractional hours and minutes are rounded to whole seconds before they are added, e.g.
		// 0.5 hours adds 1800 seconds, so the timestamp keeps its precision.
		return GetTimestamp() + Mathf.RoundToInt(hoursToAdd * 3600 + minutesToAdd * 60 + secondsToAdd);
	}

	public static int GetTimestampDiff(int epochTime) {
		DateTime birth1970 = new DateTime (2020, 1, 1, 0, 0, 0, 0).ToUniversalTime (); //seconds since beginning of these days, not 1970 for shorter numbers ;-) be greenrific!
		DateTime now = DateTime.Now.ToUniversalTime ();
		int nowEpoch = (int)now.Subtract (birth1970).TotalSeconds; //total seconds in UTC since 2020!

		// Positive when epochTime lies in the past.
		return nowEpoch - epochTime;
	}

	public static float? ParseFloat(string floatStr) {
		if(floatStr != null && floatStr.Length > 0) {
			// Invariant culture so "1.5" parses the same everywhere; malformed text throws.
			return float.Parse(floatStr, System.Globalization.CultureInfo.InvariantCulture);
		}

		return null;
	}

	public static string TrimNameToMaxChars(string name, int maxChars, string addToTrimmedEnd = "..") {
		if (name == null) {
			return "";
		}

		if (name.Length <= maxChars) {
			return name;
		} else {
			// Appended suffix makes the result longer than maxChars, e.g. maxChars 3 on "abcdef"
			// gives "abc..".
			return name.Substring(0, maxChars) + addToTrimmedEnd;
		}
	}

	public static Vector3? GetLocalPosOfChildInParent(GameObject child, GameObject parent) {
		bool foundIt = false;
		// Walks up at most ten levels; a deeper parent gives null.
		int tries = 10;
		Vector3 retVal = Vector3.zero;
		Transform tmp = child.transform;
		for (int n = 0; n < tries; n++) {
			if (tmp == null) {
				break;
			}
			if (tmp.gameObject == parent) {
				foundIt = true;
				break;
			} else {
				// Sums local positions only, ignoring parent rotation and scale.
				retVal += tmp.localPosition;
				tmp = tmp.transform.parent;
			}
		}

		if (foundIt) {
			return retVal;
		} else {
			return null;
		}
	}
		
	public static VersionInfo GetVersionInfo(string version) {
		return new VersionInfo(version);
	}

	/// <summary>
	/// Returns -1 when a is older, 1 when newer, 0 when equal, comparing Major, then Minor, then
	/// Patch.
	/// </summary>
	public static int CompareVersions(VersionInfo a, VersionInfo b) {
		//major needs to be bigger
		if (a.Major < b.Major) {
			return -1;
		} else if (a.Major > b.Major) {
			return 1;
		}

		//major same, minor needs to be diff or older
		if (a.Minor < b.Minor) {
			return -1;
		} else if (a.Minor > b.Minor) {
			return 1;
		}

		//major minor same, patch needs to be diff or older
		if (a.Patch < b.Patch) {
			return -1;
		} else if (a.Patch > b.Patch) {
			return 1;
		}

		//identical
		return 0;
	}

	/// <summary>
	/// Comparison is way faster if you can precache version infos.
	/// </summary>
	/// <returns>The versions.</returns>
	/// <param name="a">Left hand.</param>
	/// <param name="b">Right hand.</param>
	public static int CompareVersions(VersionInfo a, string b) {
		VersionInfo info1 = new VersionInfo(b);

		return CompareVersions(a, info1);
	}

	public static int CompareVersions(string a, string b) {
		VersionInfo info0 = new VersionInfo(a);
		VersionInfo info1 = new VersionInfo(b);

		return CompareVersions(info0, info1);
	}

	public static string ReplaceCurrencySymbols(string textWithCurrencies) {
		// Replacements run in order, so a later rule sees the output of earlier ones; many rules
		// map text to itself and change nothing.
		textWithCurrencies = textWithCurrencies.Replace("Lek", "Lek");
		textWithCurrencies = textWithCurrencies.Replace ("؋", "AFN");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("ƒ", "AWG");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("ман", "AZN");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("p.", "BYR");
		textWithCurrencies = textWithCurrencies.Replace ("BZ$", "BZ$");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("$b", "$b");
		textWithCurrencies = textWithCurrencies.Replace ("KM", "KM");
		textWithCurrencies = textWithCurrencies.Replace ("P", "P");
		textWithCurrencies = textWithCurrencies.Replace ("лв", "BGN");
		textWithCurrencies = textWithCurrencies.Replace ("R$", "R$");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("៛", "KHR");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("¥", "¥");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("₡", "CRC");
		textWithCurrencies = textWithCurrencies.Replace ("kn", "kn");
		textWithCurrencies = textWithCurrencies.Replace ("₱", "CUP");
		textWithCurrencies = textWithCurrencies.Replace ("Kč", "CZK");
		textWithCurrencies = textWithCurrencies.Replace ("kr", "kr");
		textWithCurrencies = textWithCurrencies.Replace ("RD$", "RD$");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("£", "£");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("kr", "kr");
		textWithCurrencies = textWithCurrencies.Replace ("€", "€");
		textWithCurrencies = textWithCurrencies.Replace ("£", "£");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("¢", "GHC");
		textWithCurrencies = textWithCurrencies.Replace ("£", "£");
		textWithCurrencies = textWithCurrencies.Replace ("Q", "Q");
		textWithCurrencies = textWithCurrencies.Replace ("£", "£");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("L", "L");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("Ft", "Ft");
		textWithCurrencies = textWithCurrencies.Replace ("kr", "kr");
		textWithCurrencies = textWithCurrencies.Replace ("₹", "INR");
		textWithCurrencies = textWithCurrencies.Replace ("Rp", "Rp");
		textWithCurrencies = textWithCurrencies.Replace ("﷼", "IRR");
		textWithCurrencies = textWithCurrencies.Replace ("£", "£");
		textWithCurrencies = textWithCurrencies.Replace ("₪", "ILS");
		textWithCurrencies = textWithCurrencies.Replace ("J$", "J$");
		textWithCurrencies = textWithCurrencies.Replace ("¥", "¥");
		textWithCurrencies = textWithCurrencies.Replace ("£", "£");
		textWithCurrencies = textWithCurrencies.Replace ("лв", "KZT");
		textWithCurrencies = textWithCurrencies.Replace ("₩", "KPW");
		textWithCurrencies = textWithCurrencies.Replace ("₩", "KPW");
		textWithCurrencies = textWithCurrencies.Replace ("лв", "KGS");
		textWithCurrencies = textWithCurrencies.Replace ("₭", "LAK");
		textWithCurrencies = textWithCurrencies.Replace ("Ls", "Ls");
		textWithCurrencies = textWithCurrencies.Replace ("£", "£");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("Lt", "Lt");
		textWithCurrencies = textWithCurrencies.Replace ("ден", "MKD");
		textWithCurrencies = textWithCurrencies.Replace ("RM", "RM");
		textWithCurrencies = textWithCurrencies.Replace ("₨", "MUR");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("₮", "MXN");
		textWithCurrencies = textWithCurrencies.Replace ("MT", "MT");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("₨", "NPR");
		textWithCurrencies = textWithCurrencies.Replace ("ƒ", "ANG");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("C$", "C$");
		textWithCurrencies = textWithCurrencies.Replace ("₦", "NGN");
		textWithCurrencies = textWithCurrencies.Replace ("₩", "KPW");
		textWithCurrencies = textWithCurrencies.Replace ("kr", "kr");
		textWithCurrencies = textWithCurrencies.Replace ("﷼", "OMR");
		textWithCurrencies = textWithCurrencies.Replace ("₨", "PKR");
		textWithCurrencies = textWithCurrencies.Replace ("B/.", "B/.");
		textWithCurrencies = textWithCurrencies.Replace ("Gs", "Gs");
		textWithCurrencies = textWithCurrencies.Replace ("S/.", "S/.");
		textWithCurrencies = textWithCurrencies.Replace ("₱", "PHP");
		textWithCurrencies = textWithCurrencies.Replace ("zł", "zl");
		textWithCurrencies = textWithCurrencies.Replace ("﷼", "QAR");
		textWithCurrencies = textWithCurrencies.Replace ("lei", "lei");
		textWithCurrencies = textWithCurrencies.Replace ("руб", "py6");
		textWithCurrencies = textWithCurrencies.Replace ("£", "£");
		textWithCurrencies = textWithCurrencies.Replace ("﷼", "SAR");
		textWithCurrencies = textWithCurrencies.Replace ("Дин.", "RSD");
		textWithCurrencies = textWithCurrencies.Replace ("₨", "Rs");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		// Single letters like S and R map to themselves; rules above already changed earlier
		// occurrences.
		textWithCurrencies = textWithCurrencies.Replace ("S", "S");
		textWithCurrencies = textWithCurrencies.Replace ("R", "R");
		textWithCurrencies = textWithCurrencies.Replace ("₩", "KRW");
		textWithCurrencies = textWithCurrencies.Replace ("₨", "Rs");
		textWithCurrencies = textWithCurrencies.Replace ("kr", "kr");
		textWithCurrencies = textWithCurrencies.Replace ("CHF", "CHF");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("£", "£");
		textWithCurrencies = textWithCurrencies.Replace ("NT$", "NT$");
		textWithCurrencies = textWithCurrencies.Replace ("฿", "B");
		textWithCurrencies = textWithCurrencies.Replace ("TT$", "TT$");
		textWithCurrencies = textWithCurrencies.Replace ("₤", "TRL");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("₴", "Z");
		textWithCurrencies = textWithCurrencies.Replace ("£", "£");
		textWithCurrencies = textWithCurrencies.Replace ("$", "$");
		textWithCurrencies = textWithCurrencies.Replace ("$U", "$U");
		textWithCurrencies = textWithCurrencies.Replace ("лв", "UZS");
		textWithCurrencies = textWithCurrencies.Replace ("Bs", "Bs");
		textWithCurrencies = textWithCurrencies.Replace ("₫", "VND");
		textWithCurrencies = textWithCurrencies.Replace ("﷼", "YER");
		textWithCurrencies = textWithCurrencies.Replace ("Z$", "Z$");

		return textWithCurrencies;
	}

	public static Rect RectTransformToScreenSpace(RectTransform transform) {
		Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
		// Assumes the pivot is at the centre; other pivots shift the result.
		Vector2 position = (Vector2)transform.position - size * 0.5f; //e.g. worldpivot 0 => we need to reduce by size to get bottom-left corner; worldpivot 0.5 => we need to reduce by size*0.5 => not correct with pivots != anchors!
		return new Rect(position.x, position.y, size.x, size.y);
	}

	public static Vector3 Transform2DPivotFromTo(Transform from, Transform to) {
		RectTransform fromRect = from as RectTransform;
		return (to as RectTransform).InverseTransformPoint (fromRect.position);
	}

	/// <summary>
	/// Source vom http://stackoverflow.com/questions/19748413/transforming-one-uis-rect-from-one-parent-to-another-parent
	/// </summary>
	public static Rect TransformRectFromTo(Transform from, Transform to) {
		RectTransform fromRect = from.GetComponent<RectTransform>();
		RectTransform toRect = to.GetComponent<RectTransform>();

		if(fromRect != null && toRect != null) {
			Vector3[] fromCorners = new Vector3[4];
			Vector3[] toCorners = new Vector3[4];

			Matrix4x4 worldToLocal = to.worldToLocalMatrix;

			fromRect.GetWorldCorners(fromCorners);

			for(int n = 0; n < 4; n++) {
				toCorners[n] = worldToLocal.MultiplyPoint3x4(fromCorners[n]);
			}
			// Corners come bottom-left, top-left, top-right, bottom-right, so width uses 2 minus 1
			// and height 1 minus 0.
			return new Rect(toCorners[0].x, toCorners[0].y, toCorners[2].x - toCorners[1].x, toCorners[1].y - toCorners[0].y);
		}

		return new Rect();
	}

	/// <summary>
	/// Transforms the given rect (or the current rect of from) from the space of one rect transform to the space of another.
	/// </summary>
	/// <returns>The rect from to.</returns>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	public static Rect TransformRectFromTo(Transform from, Transform to, Rect? rect) {
		RectTransform fromRect = from as RectTransform;
		RectTransform toRect = to as RectTransform;

		Rect result = new Rect();

		if(rect != null) {
			// Rect min and max are converted as points, so rotation between spaces can swap them.
			result.min = toRect.InverseTransformPoint(from.TransformPoint(((Rect)rect).min));
			result.max = toRect.InverseTransformPoint(from.TransformPoint(((Rect)rect).max));
		} else {
			result.min = toRect.InverseTransformPoint(from.TransformPoint(fromRect.rect.min));
			result.max = toRect.InverseTransformPoint(from.TransformPoint(fromRect.rect.max));
		}

		return result;
	}

	public static Vector3 Transform2DPointFromTo(Vector3? point, GameObject from, GameObject to) {
		RectTransform fromRect = from.transform as RectTransform;
		RectTransform toRect = to.transform as RectTransform;
		if (point != null) {
			return toRect.InverseTransformPoint (fromRect.TransformPoint((Vector3)point));
		} else {
			return toRect.InverseTransformPoint (fromRect.position);
		}
	}

	/// <summary>
	/// Converts the given RECT ON THE GIVEN TARGET AREA (!) to the corresponding ANCHORS on the target rect.
	/// </summary>
	/// <returns>The to anchors.</returns>
	/// <param name="sourceRect">the rect in the target rect space that should be fit to the anchors.</param>
	/// <param name="targetRect">the target rect, that defines the space within the rect should live.</param>
	public static Rect RectToAnchors(Rect sourceRect, Rect targetRect) {
		// Divides by target size only, so the source rect must be relative to the target's
		// bottom-left origin.
		return new Rect() {
			xMin = sourceRect.xMin / targetRect.width,
			xMax = sourceRect.xMax / targetRect.width,
			yMin = sourceRect.yMin / targetRect.height,
			yMax = sourceRect.yMax / targetRect.height
		}; //taken from https://forum.unity3d.com/threads/converting-from-rect-to-anchors.127010/
	}

	public static void CornersToAnchors(GameObject obj) {
		RectTransform trans = obj.transform as RectTransform;
		if (trans == null) {
			return;
		}

		// Zero offsets make the edges sit exactly on the anchors.
		trans.offsetMin = trans.offsetMax = new Vector2(0, 0);
	}

	/// <summary>
	/// Transforms a Vector from one Transform space to another. See http://forum.unity3d.com/threads/i-need-the-transform-transformvector-of-a-rect-transform.344434/
	/// </summary>
	/// <returns>The vector from to.</returns>
	/// <param name="vector">Vector.</param>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	public static Vector3 TransformVectorFromTo(Vector3 vector, GameObject from, GameObject to) {
		return to.transform.InverseTransformVector(from.transform.TransformVector(vector));
	}

	/// <summary>
	/// Calculates the rect bounds of children that are rect transforms.
	/// </summary>
	/// <returns>The relative bounds.</returns>
	/// <param name="trans">Trans.</param>
	public static Bounds CalculateRelativeChildrenRectTransformBounds(Transform root, Transform child) {
		// Includes the child itself, which is skipped below; inactive ones are excluded.
		RectTransform [] rectTrans = child.GetComponentsInChildren<RectTransform>(false);
		//any children?
		if (rectTrans.Any (rt => rt != child.transform as RectTransform)) {
			// min and max values
			Vector3 vectorMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 vectorMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			Matrix4x4 worldToLocalRoot = root.worldToLocalMatrix;

			foreach (RectTransform rt in rectTrans) {
				if (rt != child.transform as RectTransform) {
					// Uses the shared static corners buffer, so this is not reentrant.
					rt.GetWorldCorners (corners);

					//get world rect in local space
					for (int n = 0; n < 4; n++) {
						Vector3 curV = worldToLocalRoot.MultiplyPoint3x4 (corners [n]);

						//calculate global min and max values
						vectorMin = Vector3.Min (curV, vectorMin);
						vectorMax = Vector3.Max (curV, vectorMax);
					}
				}
			}

			//create result
			Bounds retVal = new Bounds (vectorMin, Vector3.zero);
			retVal.Encapsulate (vectorMax);

			return retVal;
		} else {
			// No active children besides the child itself.
			return new Bounds (Vector3.zero, Vector3.zero);
		}
	}
	public static Vector3[] corners = new Vector3[4];

	/// <summary>
	/// Calculates the relative children rect transform bounds for a given transform by using its children as target.
	/// </summary>
	/// <returns>The relative children rect transform bounds.</returns>
	/// <param name="trans">Trans.</param>
	public static Bounds CalculateRelativeChildrenRectTransformBounds(Transform trans) {
		return CalculateRelativeChildrenRectTransformBounds (trans, trans);
	}

	/// <summary>
	/// Returns the screen as a rect transformed to the target space.
	/// </summary>
	/// <returns>The as rect in target space.</returns>
	public static Rect GetScreenAsRectInTargetSpace(RectTransform target, Camera cam) {
		Vector2 localMin;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (target, Vector2.zero, cam, out localMin);

		Vector2 localMax;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (target, new Vector2 (Screen.width, Screen.height), cam, out localMax);

		return new Rect () {
			min = localMin,
			max = localMax
		};
	}

	public static Vector3 WorldToRectSpace(Vector3 worldPos, RectTransform targetTransform, Camera worldToScreenPointCam, Camera screenToRectCam = null) {
		Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint (worldToScreenPointCam, worldPos);
		Vector2 localPoint;

		if (RectTransformUtility.ScreenPointToLocalPointInRectangle (targetTransform, screenPoint, screenToRectCam /* if overlay camera = null*/, out localPoint)) {
			return localPoint;
		} else {
			// Falls back to the raw screen point when the point lies off the rect's plane.
			return screenPoint;
		}
	}

	public struct VersionInfo {
		public int Major;
		public int Minor;
		public int Patch;

		/// <summary>
		/// Missing parts become 0, so "2" parses as 2.0.0; a non-numeric part or an empty string
		/// makes int.Parse throw, and a null string gives 0.0.0.
		/// </summary>
		public VersionInfo(string versionStr) {
			string[] parts = versionStr != null ? versionStr.Split('.') : new string[0];
			Major = versionStr != null ? int.Parse(parts[0]) : 0;
			Minor = versionStr != null && parts.Length > 1 ? int.Parse(parts[1]) : 0;
			Patch = versionStr != null && parts.Length > 2 ? int.Parse(parts[2]) : 0;
		}

		public string toString() {
			return Major + "." + Minor + "." + Patch;
		}
	}

	protected struct DelayedExecutor {
		public MonoBehaviour Behaviour;
		public Coroutine Coroutine;

		public DelayedExecutor(MonoBehaviour behaviour, Coroutine coroutine) {
			Behaviour = behaviour;
			Coroutine = coroutine;
		}
	}

	protected static Dictionary<string, DelayedExecutor> delayedExecutors;

	public static bool IsDelayedExecutionRunning(string id) {
		return id != null && delayedExecutors != null && delayedExecutors.ContainsKey(id);
	}

	public delegate void OnExecuteDelayed();

	/// <summary>
	/// Executes the given function after want* a given delay.
	/// You can cancel all delayed executions any time by calling the static CancelDelayedExecution().
	/// * Please note that it CAN take longer, e.g. until next frame is called! See http://docs.unity3d.com/ScriptReference/WaitForSeconds.html
	/// You can also inverse call CancelDelayedExecutions if u omit id and delay values but still need to call it.
	/// </summary>
	/// <param name="monoBehaviourForCoroutine">Mono behaviour for coroutine.</param>
	/// <param name="fooArgumentless">Foo argumentless.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="id">see inside function to understand better what this does.</param>
	public static string ExecuteDelayed(MonoBehaviour behaviour, OnExecuteDelayed delegateFunc, float delay, string id = null, bool inRealSeconds = true) {
		// Returns the id actually used, also when start fails because the behaviour is inactive;
		// that id is then not tracked.
		string retVal = id;

		if (behaviour == null || delegateFunc == null) {
			Debug.LogWarning ("Utils.ExecuteDelayed() behaviour or is delegateFunc null -> skipping execution.");
		} else {
			if (id == null) {
				// Random id padded to seven digits; two generated ids can collide, and Add below
				// throws on a key that is still tracked.
				id = UnityEngine.Random.Range (0, 9000000).ToString().PadLeft(7,'0');
			} else {
				// Reusing an id stops the earlier pending call so only the latest one fires.
				CancelDelayedExecution (id); //dupped execution? cancel!
			}
			retVal = id;

			//start coroutine that will wait for delay and call foo then
			IEnumerator coroutine = ExecuteDelayedRun (delegateFunc, delay, id, inRealSeconds);

			//create list for tracking
			if (delayedExecutors == null) {
				delayedExecutors = new Dictionary<string, DelayedExecutor>();
			}

			// StartCoroutine on an inactive behaviour cannot run, so nothing is started or stored
			// in that case.
			if (behaviour.isActiveAndEnabled) {
				//start it
				var executor = new DelayedExecutor(behaviour, behaviour.StartCoroutine(coroutine));

				//remember it
				delayedExecutors.Add(id, executor);
			} else {
				Debug.LogWarning("Delayed execution of id '" + id + "' failed because the behaviour is not active!");
			}
		}

		return retVal;
	}

	/// <summary>
	/// Real-time mode counts unscaled time since startup, so it keeps going while Time.timeScale is
	/// 0; WaitForSeconds uses scaled time.
	/// </summary>
	protected static IEnumerator ExecuteDelayedRun(OnExecuteDelayed delegateFunc, float delay, string id, bool inRealSeconds = true) {
		if (inRealSeconds) {
			float start = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup < start + delay) {
				yield return null;
			}
		} else {
			yield return new WaitForSeconds(delay);
		}

		//delete from executors
		if (delayedExecutors != null && delayedExecutors.ContainsKey(id)) {
			delayedExecutors.Remove(id);
		}

		//call delegated function
		if (delegateFunc != null) {
			delegateFunc ();
		}

		yield return null;
	}

	/// <summary>
	/// Cancels the delayed execution of a given id.
	/// You can ommit or use null to call multiple ids to do just cleanup, see ExecuteDelayed() for more details.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void CancelDelayedExecution(params string[] ids) {
		// Unknown or null ids are ignored, so cancelling twice or after completion is harmless.
		foreach (string id in ids) {
			if (id != null && delayedExecutors != null && delayedExecutors.ContainsKey(id)) {
				// Coroutine is stopped on the behaviour that started it, because StopCoroutine
				// only works on the owner.
				if (delayedExecutors [id].Coroutine != null) {
					delayedExecutors [id].Behaviour.StopCoroutine (delayedExecutors [id].Coroutine);
				}
				delayedExecutors.Remove (id);
			}
		}
	}

	public static void SetActive(GameObject[] objects, bool active) {
		for (int n = 0; n < objects.Length; n++) {
			objects[n].SetActive(active);
		}
	}

	public static void SetKeyboardHintsActive(GameObject[] objects) {
		SetActive (objects, IsKeyboardConnected () );
	}
		
	/// <summary>
	/// Searches for objects in all loaded scenes
	/// </summary>
	/// <returns>The object by path.</returns>
	/// <param name="path">Path.</param>
	public static GameObject FindObjectInAllLoadedScenes(string path) {
		Transform find = FindTransformInAllLoadedScenes (path);
		if (find != null) {
			return find.gameObject;
		} else {
			return null;
		}
	}
		
	/// <summary>
	/// Finds the first object of any type in all loaded scenes and returns the object, see FindObjectsInAllLoadedScenes() for later
	/// </summary>
	/// <returns>The object in all loaded scenes.</returns>
	/// <param name="includeInactive">If set to <c>true</c> include inactive.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T FindObjectInAllLoadedScenes<T>(bool includeInactive) {
		List<T> result = FindObjectsInAllLoadedScenes<T>(includeInactive);
		if (result != null && result.Count > 0) {
			return result[0];
		} else {
			return default(T);
		}
	}

	public static Transform FindTransformInAllLoadedScenes(string path) {
		Transform find = null;

		for (int n = 0; n < SceneManager.sceneCount; n++) {
			find = FindTransformInScene (path, SceneManager.GetSceneAt (n));
			if (find != null) {
				break;
			}
		}

		return find;
	}

	public static T FindObjectInActiveScene<T>(bool includeInactive) {
		return FindObjectsInScenes<T>(includeInactive, new Scene[] { SceneManager.GetActiveScene() }).FirstOrDefault();
	}

	public static GameObject FindObjectInActiveScene(string path) {
		Transform find = FindTransformInActiveScene (path);
		if (find != null) {
			return find.gameObject;
		} else {
			return null;
		}
	}

	public static Transform FindTransformInActiveScene(string path) {
		return FindTransformInScene (path, SceneManager.GetActiveScene ());
	}

	public static Transform FindTransformInScene(string path, Scene scene) {
		// Root names match directly or with a leading slash; otherwise the path is searched below
		// each root, and the transform found there is returned.
		return scene.GetRootGameObjects().Select(g => g.transform).Select(t => t.name == path || t.name == "/" + path ? t : t.Find(path)).FirstOrDefault(t => t != null);
	}

	public static Transform FindByName(Transform searchTarget, string searchTerm, bool exactMatch = true) {
		for (int n = 0; n < searchTarget.childCount; n++) {
			if ((exactMatch && searchTarget.GetChild(n).name.CompareTo(searchTerm) == 0) || (!exactMatch && searchTarget.GetChild(n).name.Contains(searchTerm))) {
				return searchTarget.GetChild(n);
			}
		}

		return null;
	}

	public static List<Transform> FindManyByName(Transform searchTarget, string searchTerm, bool exactMatch = true) {
		var tmp = new List<Transform>();
		for (int n = 0; n < searchTarget.childCount; n++) {
			if ((exactMatch && searchTarget.GetChild(n).name.CompareTo(searchTerm) == 0) || (!exactMatch && searchTarget.GetChild(n).name.Contains(searchTerm))) {
				tmp.Add(searchTarget.GetChild(n));
			}
		}

		return tmp;
	}

	public static List<T> FindObjectsInAllLoadedScenes<T>(bool includeInactive) {
		Scene[] scenes = new Scene[SceneManager.sceneCount];
		for (int n = 0; n < SceneManager.sceneCount; n++) {
			scenes[n] = SceneManager.GetSceneAt(n);
		}

		return FindObjectsInScenes<T>(includeInactive, scenes);
	}

	public static List<T> FindObjectsInActiveScene<T>(bool includeInactive) {
		Scene[] scenes = new Scene[] { SceneManager.GetActiveScene() };
		return FindObjectsInScenes<T>(includeInactive, scenes);
	}

	public static List<T> FindObjectsInScenes<T>(bool includeInactive, params Scene[] scenes) {
		try {
            // Invalid scenes are skipped; any exception yields an empty list instead.
            return scenes.Where(s => s.IsValid()).SelectMany(s => s.GetRootGameObjects()).SelectMany(g => g.GetComponentsInChildren<T>(includeInactive)).ToList();
		} catch (Exception) {
			return new List<T>();
		}
	}

	public static List<T> FindObjectsWithTagInAllLoadedScenes<T>(string tag, bool includeInactive) {
		Scene[] scenes = new Scene[SceneManager.sceneCount];
		for (int n = 0; n < SceneManager.sceneCount; n++) {
			scenes[n] = SceneManager.GetSceneAt(n);
		}

		return FindObjectsWithTagInScenes<T>(tag, includeInactive, scenes);
	}

	public static List<T> FindObjectsWithTagInActiveScene<T>(string tag, bool includeInactive) {
		Scene[] scenes = new Scene[] { SceneManager.GetActiveScene() };
		return FindObjectsWithTagInScenes<T>(tag, includeInactive, scenes);
	}

	public static List<T> FindObjectsWithTagInScenes<T>(string tag, bool includeInactive, params Scene[] scenes) {
		try {
            // Tag filter only keeps results that are components.
            return scenes.Where(s => s.IsValid()).SelectMany(s => s.GetRootGameObjects()).SelectMany(g => g.GetComponentsInChildren<T>(includeInactive)).Where(g => g is Component && (g as Component).tag == tag).ToList();
		} catch (Exception) {
			return new List<T>();
		}
	}

	/// <summary>
	/// Finds the first object with a given tag and returns the beavhiour of it.
	/// </summary>
	/// <returns>The object with tag.</returns>
	/// <param name="tag">Tag.</param>
	public static T FindObjectWithTag<T>(string tag) {
		GameObject go = UnityEngine.GameObject.FindGameObjectWithTag(tag);
		if (go != null) {
			return go.GetComponent<T>();
		} else {
			return default (T);
		}
	}

	/// <summary>
	/// Finds the root objects in active scene minus those having TExclude as component (e.g. exclude the game controller).
	/// </summary>
	/// <returns>The root objects with without.</returns>
	/// <param name="includeInactive">If set to <c>true</c> include inactive.</param>
	/// <typeparam name="TInclude">The 1st type parameter.</typeparam>
	/// <typeparam name="TExclude">The 2nd type parameter.</typeparam>
	public static List<TInclude> FindRootObjectsInActiveSceneWithout<TInclude, TExclude>(bool includeInactive) {
		return FindRootObjectsInScenesWithout<TInclude, TExclude> (includeInactive, new Scene[] {SceneManager.GetActiveScene()} );
	}

	/// <summary>
	/// Finds the root objects in all scenes without those having TExclude as component (e.g. exclude the game controller).
	/// </summary>
	/// <returns>The root objects without.</returns>
	/// <param name="includeInactive">If set to <c>true</c> include inactive.</param>
	/// <typeparam name="TInclude">The 1st type parameter.</typeparam>
	/// <typeparam name="TExclude">The 2nd type parameter.</typeparam>
	public static List<TInclude> FindRootObjectsInScenesWithout<TInclude, TExclude>(bool includeInactive, params Scene[] scenes) {
		try {
			var tmp = new List<TInclude>();

			foreach (var scene in scenes) {
				if (scene.IsValid()) {

					var roots = scene.GetRootGameObjects();
					foreach (var go in roots) {
						TExclude exc;
						// Roots carrying TExclude are skipped with their whole hierarchy.
						if (!go.TryGetComponent<TExclude>(out exc)) {
							tmp.AddRange(go.GetComponentsInChildren<TInclude>(includeInactive));
						}
					}
				}
			}

			return tmp;
		} catch (Exception) {
			return new List<TInclude>();
		}
	}



	/// <summary>
	/// Scales the GO AROUND a GIVEN TARGET by a given scale factor.
	/// </summary>
	/// <param name="pivot">Pivot.</param>
	public static void ScaleAround(GameObject target, Vector3 pivot, Vector3 scaleFactor) {
		Vector3 A = target.transform.localPosition; // the GO's local position
		Vector3 B = A - pivot; // vector from the object to the pivot
		B.Scale (scaleFactor); // scale the vector 
		target.transform.localPosition = pivot + B; // new position of the object
		Vector3 changeScale = target.transform.localScale;
		changeScale.Scale (scaleFactor);
		target.transform.localScale = changeScale; // scale the GO
	}

	/// <summary>
	/// Scales the GO AROUND a GIVEN TARGET BY SETTING IT TO AN ABSOLUTE NEW SCALE.
	/// </summary>
	/// <param name="pivot">Pivot.</param>
	public static void ScaleAroundAbsolute(GameObject target, Vector3 pivot, Vector3 newScale) {
		Vector3 A = target.transform.localPosition; // the GO's local position
		Vector3 B = A - pivot; // vector from the object to the pivot
		// Current scale of zero on any axis divides by zero.
		Vector3 scaleFactor = new Vector3(newScale.x / target.transform.localScale.x, newScale.y / target.transform.localScale.y, newScale.z / target.transform.localScale.z);
		B.Scale (scaleFactor); // scale the vector 
		target.transform.localPosition = pivot + B; // new position of the object
		target.transform.localScale = newScale; // scale the GO
	}

	/// <summary>
	/// Gets the horizontal field of view in rad. See http://forum.unity3d.com/threads/camera-field-of-view-calculations.85102/ for details
	/// </summary>
	/// <returns>The horizontal field of view in rad.</returns>
	/// <param name="cam">Cam.</param>
	public static float GetHorizontalFieldOfViewInRad(Camera cam) {
		float vFovInRad = (cam.fieldOfView) * Mathf.Deg2Rad;
		// Horizontal FOV from vertical: 2*atan(tan(v/2)*aspect); e.g. 60 degrees at 16:9 gives
		// about 91.5 degrees.
		return 2f * Mathf.Atan(Mathf.Tan(vFovInRad / 2f) * (cam.aspect));
	}

	/// <summary>
	/// Gets the horizontal field of view in deg.
	/// </summary>
	/// <returns>The horizontal field of view in deg.</returns>
	/// <param name="cam">Cam.</param>
	public static float GetHorizontalFieldOfViewInDeg(Camera cam) {
		return GetHorizontalFieldOfViewInRad(cam) * Mathf.Rad2Deg;
	}

	public static void Quit(string webPlayerQuitUrl = "") {
		Application.Quit();
	}

	public static bool IsSceneInBuild(string sceneName) {
		List<string> scenes = new List<string> ();

		for (int n = 0; n < SceneManager.sceneCountInBuildSettings; n++) {
			string path = SceneUtility.GetScenePathByBuildIndex (n);
			int index = path.LastIndexOf ("/");
			// Keeps only the file name without folder and extension, so scenes with equal names in
			// different folders match alike.
			scenes.Add (path.Substring (index + 1, path.LastIndexOf(".") - index - 1));
		}

		return scenes.Contains (sceneName);
	}

	/// <summary>
	/// Converts an enum type to int list.
	/// </summary>
	/// <returns>The to int list.</returns>
	/// <param name="type">Type.</param>
	public static List<int> EnumToIntList(Type type) {
		var result = Enum.GetValues (type);
		List<int> tmp = new List<int> ();

		foreach (var val in result) {
			tmp.Add ((int)val);
		}

		return tmp;
	}

	public static int EnumGetRandomAsInt(Type type) {
		var result = Enum.GetValues (type);

		return (int)result.GetValue(UnityEngine.Random.Range(0, result.Length));
	}

	public static int EnumMaxValue(Type type) {
		int[] vals = (int []) Enum.GetValues (type);
		// Enum values come sorted by value, so the last is the largest; the cast needs an
		// int-backed enum.
		return vals [vals.Length - 1];
	}

	/// <summary>
	/// Rounds the given float to the best fitting int by using the given step-size
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="num">Number.</param>
	/// <param name="stepSize">Step size.</param>
	public static int RoundToInt(float num, int stepSize) {
		// Example: num 137, stepSize 50 gives 137/50 = 2.74, rounded to 3, so 150.
		return (Mathf.RoundToInt(num / stepSize) * stepSize);
	}

	/// <summary>
	/// Rounds the up to int gracefully maximum of stepsize * maxDelta. E.g. if num = 7, stepSize = 50 and maxDelta = 20 it is === 50*0.2 = 10; let's see into 50-7 => 43 > 10?  => would not result any bigger, so just round to num = 7 !
	/// </summary>
	/// <returns>The up to int gracefully.</returns>
	/// <param name="num">Number.</param>
	/// <param name="stepSize">Step size.</param>
	/// <param name="maxDelta">Max delta in percent of stepSize</param>
	public static int RoundUpToIntGracefully(float num, int stepSize, float maxDelta) {
		// Example: num 7, stepSize 50 rounds up to 50; 50 - 7 = 43 is compared with maxDelta
		// as a percentage of stepSize, 50 * 20 / 100 = 10.
		int roundedUp = (Mathf.CeilToInt (num / stepSize) * stepSize);

		if (roundedUp - num <= stepSize * maxDelta / 100f) {
			return roundedUp;
		} else {
			// When the step is too far away, falls back to plain rounding of num.
			return (Mathf.RoundToInt (num));
		}
	}

	/// <summary>
	/// Converts a float to string using CI to get a always . instead of , or Ɵ.
	/// </summary>
	/// <returns>The to string.</returns>
	/// <param name="num">Number.</param>
	public static string FloatToString(float num) {
		return num.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// overload for double values
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public static string FloatToString(double num) {
		return num.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
		
	/// <summary>
	/// Returns a Vector2 with the given angle in degrees with the given magnitude.
	/// </summary>
	/// <param name="angleInDeg">The angle in degrees.</param>
	/// <param name="radius">The radius at which the position will be.</param>
	public static Vector2 AngleDegToPos(float angleInDeg, float radius = 1.0f) {
		return AngleRadToPos (angleInDeg * Mathf.Deg2Rad, radius);
	}

	public static Vector2 AngleRadToPos(float angleInRad, float radius = 1.0f) {
		return new Vector2(radius * Mathf.Cos(angleInRad), radius * Mathf.Sin(angleInRad));
	}

	/// <summary>
	/// Gives an normalized vector for p0 to p1. http://answers.unity3d.com/questions/147101/need-help-on-finding-out-the-angle-between-two-poi.html 
	/// </summary>
	/// <returns>The x.</returns>
	/// <param name="p0">P0.</param>
	/// <param name="p1">P1.</param>
	public static float AngleX(Vector2 p0, Vector2 p1) {
		// Angle to the x axis in 0 to 90 degrees; direction signs are lost by the absolute value.
		return Mathf.Asin(Mathf.Abs((p1 - p0).normalized.y)) * Mathf.Rad2Deg;
	}

	public static T GetPropertyValue<T>(object obj, string propName, bool throwException = true) {
		T result;
		if(GetPropertyValue(obj, propName, out result)) {
			return result;
		}

		if (throwException) {
			throw new Exception ("Utils.GetPropertyValue(" + obj + ",'" + propName + "') failed.");
		} else {
			return default(T);
		}
	}

	/// <summary>
	/// Tries to get a property value.
	/// </summary>
	/// <returns>The success.</returns>
	/// <param name="obj">Object.</param>
	/// <param name="propName">Property name.</param>
	/// <param name="result">Result.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static bool GetPropertyValue<T>(object obj, string propName, out T result) {
		if (obj == null) {
			result = default(T);
			return false;
		}

		Type type = obj.GetType();
		var mi = type.GetProperty(propName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		if(mi == null) {
			result = default(T);
			return false;
		}

		try {
			result = (T)mi.GetValue(obj, null);
			return true;
		} catch(Exception ) {
			result = default(T);
			return false;
		}
	}

	/// <summary>
	/// Gets a static property value
	/// </summary>
	/// <returns>The success.</returns>
	/// <param name="type">Type.</param>
	/// <param name="propName">Property name.</param>
	/// <param name="result">Result.</param>
	public static bool GetPropertyValue(Type type, string propName, out object result) {
		var mi = type.GetProperty(propName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		if(mi == null) {
			result = null;
			return false;
		}

		try {
			result = mi.GetValue(null, null);
			return true;
		} catch(Exception ) {
			result = null;
			return false;
		}
	}

	public static T GetFieldValue<T>(object obj, string fieldName, bool throwException = true, T defaultValue = default(T)) {
		T result;
		if(GetFieldValue(obj, fieldName, out result)) {
			return result;
		}

		if (throwException) {
			throw new Exception ("Utils.GetFieldValue(" + obj + ",'" + fieldName + "') failed.");
		} else {
			return defaultValue;
		}
	}

	public static bool GetFieldValue<T>(object obj, string fieldName, out T result) {
		if (obj == null) {
			result = default(T);
			return false;
		}

		Type type = obj.GetType();
		System.Reflection.FieldInfo fi = null;

		//reach up in inheritance chain
		while (type != null) {
			// Walks base types because private fields of base classes are not returned by GetField
			// on the derived type.
			fi = type.GetField(fieldName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			if (fi != null) {
				//we're ready
				break;
			} else {
				type = type.BaseType;
			}
		}

		if(fi == null) {
			result = default(T);
			return false;
		}

		try {
			result = (T)fi.GetValue(obj);
			return true;
		} catch(Exception ) {
			result = default(T);
			return false;
		}
	}

	public static bool SetFieldValue(object obj, string fieldName, object value) {
		try {
			if (obj == null) {
				return false;
			}

			Type type = obj.GetType();
			System.Reflection.FieldInfo fi = null;

			//reach up in inheritance chain
			while (type != null) {
				fi = type.GetField(fieldName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				if (fi != null) {
					//we're ready
					break;
				} else {
					type = type.BaseType;
				}
			}

			if (fi == null) {
				return false;
			}

			fi.SetValue(obj, value);

			return true;
		} catch(Exception ) {
			return false;
		}
	}

	public static T GetMethodResult<T>(object instance, string methodName) {
		return GetMethodResult<T> (instance, methodName, default(T));
	}

	public static T GetMethodResult<T>(object instance, string methodName, T defaultValue) {
		return GetMethodResult<T> (instance, methodName, defaultValue, null);
	}

	public static T GetMethodResult<T>(object instance, string methodName, T defaultValue, params object[] parameters) {
		Type type = instance.GetType();
		if (type != null) {
			System.Reflection.MethodInfo fi = type.GetMethod (methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			if (fi != null) {
				// Method exceptions and wrong result types are not caught here; the default is
				// used only when no method is found.
				return (T) fi.Invoke(instance, parameters);
			}
		}
		return defaultValue;
	}

	public static T GetMethodResult<T>(Type publicType, string methodName) {
		return GetMethodResult<T> (publicType, methodName, default(T));
	}

	public static T GetMethodResult<T>(Type publicType, string methodName, T defaultValue) {
		return GetMethodResult<T> (publicType, methodName, defaultValue, new object[0]);
	}

	public static T GetMethodResult<T>(Type publicType, string methodName, T defaultValue, params object[] parameters) {
		if (publicType != null) {
			System.Reflection.MethodInfo fi = publicType.GetMethod (methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			if (fi != null) {
				return (T) fi.Invoke(null, parameters);
			}
		}
		return defaultValue;
	}

	public static Type GetTypeInSameAssemblyAs<T>(string internalTypeName) {
		return GetTypeInSameAssemblyAs (typeof(T), internalTypeName);
	}

	public static Type GetTypeInSameAssemblyAs(Type publicType, string internalTypeName) {
		System.Reflection.Assembly asm = publicType.Assembly;

		return asm.GetType(internalTypeName);
	}

	/// <summary>
	/// Destroys an object only if not null
	/// </summary>
	/// <param name="obj">Object.</param>
	public static void SmartDestroy(Object obj) {
		if(obj != null) {
			Object.Destroy(obj);
		}
	}

	public static GameObject SmartInstantiate(GameObject prefab, Transform parent) {
		return Object.Instantiate(prefab, parent);
	}

	public static Vector3 Vector2To3(Vector2 vec2, float z = 0.0f) {
		return new Vector3 (vec2.x, vec2.y, z);
	}

	/// <summary>
	/// Quick (under)childgeneration util, returns in case of success transform of child/generated gameobject.
	/// </summary>
	/// <returns>The and generate.</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="name">Name.</param>
	public static Transform FindOrCreate(Transform parent, string name) {
		Transform find = parent.Find(name);

		if (find == null) {
			var go = new GameObject (name);
			// Local transform is reset after parenting so the new object sits exactly at the
			// parent.
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			find = go.transform;
		}

		return find;
	}

	/// <summary>
	/// Based on http://answers.unity3d.com/questions/409723/how-to-generate-a-plane-that-perpendicular-to-any.html
	/// </summary>
	/// <returns>The normal.</returns>
	/// <param name="vector">Vector.</param>
	public static Vector3 CreateNormal(Vector3 vector) {
		// Perpendicular because the dot product with vector is x+y+z*(-(x+y)/z) = 0; a zero z
		// divides by zero.
		return new Vector3(1, 1, (vector.x + vector.y) / -vector.z);
	}

	public static Vector3 GetNormal(Vector3 a, Vector3 b, Vector3 c) {
		return Vector3.Cross(b - a, c - a).normalized;
	}

	/// <summary>
	/// Enables the GC
	/// </summary>
	public static void EnableGC() {
		GarbageCollector.GCMode = GarbageCollector.Mode.Enabled;
	}
		
	/// <summary>
	/// Collects the garbage
	/// </summary>
	public static void GC() {
		System.GC.Collect ();
	}

	/// <summary>
	/// Disables the GC. Pay attention to this lines in the profiler when enabling since the size might be huge after collections.
	/// </summary>
	public static void DisableGC() {
		GarbageCollector.GCMode = GarbageCollector.Mode.Disabled;
	}

	/// <summary>
	/// Replaces the domain name before the last dot with the closest known name within
	/// maxDistanceDL edits, and the top-level part with ".com", ".org" or ".net" within one edit;
	/// the local part is kept as is.
	/// </summary>
	public static string AutoCorrectMailDomain(string mailAddress, int maxDistanceDL) { //max. 2 should be OK
		string[] pre = { "gmail", "icloud", "yahoo", "hotmail", "aol", "hotmail.co", "msn", "wanadoo", "orange", "comcast", "yahoo.co", "yahoo.com", "live", "rediffmail", "free", "gmx", "web", "yandex", "ymail", "libero", "outlook", "uol.com", "bol.com", "mail", "cox", "sbcglobal", "sfr", "live", "zohomail", "verizon", "live.co", "googlemail", "ig.com", "bigpond", "terra.com", "neuf", "alice", "rocketmail", "att", "laposte", "facebook", "bellsouth", "charter", "rambler", "tiscali", "shaw", "sky", "earthlink", "optonline", "freenet", "t-online", "aliceadsl", "virgilio", "home", "qq", "telenet", "me", "tiscali.co", "voila", "planet", "tin", "ntlworld", "arcor", "frontiernet", "hetnet", "live.com", "zonnet", "club-internet", "juno", "optusnet.com", "blueyonder.co", "bluewin", "skynet", "sympatico", "windstream", "mac", "centurytel", "chello", "aim", "bigpond.net" };
		string[] post = { ".com", ".org", ".net" };

		// Only the part right after the first '@' is looked at; anything after a second '@' is
		// dropped from the result.
		string[] strParts = mailAddress.Split ('@'); //[0] = the part before the @, [1] the domain part

		// Without a dot in the domain nothing is changed and the input comes back unchanged.
		if (strParts.Length > 1 && strParts [1].LastIndexOf (".") >= 0) {
			// Everything between '@' and the last dot, so "mail.gmial.com" compares "mail.gmial"
			// as one string.
			string addressPart = strParts [1].Substring (0, strParts [1].LastIndexOf (".")); //gmail
			string topLevelPart = strParts [1].Substring (strParts [1].LastIndexOf (".")); //.com

			if (addressPart.Length > 0) {
				int d = 0;
				int dMax = 999;
				int iMax = -1;
				for (int i = 0; i < pre.Length; i++) {
					d = Utils.GetStringDistanceDL (addressPart, pre [i]);

					// An exact match stops the search and keeps the name even if an earlier entry
					// was already chosen as a near match.
					if (d == 0) {
						// no change, no need to change :) (see below)
						iMax = -1;
						break;
					} else if (d <= maxDistanceDL && d < dMax) {
						dMax = d;
						iMax = i;
					}
				}

				if (iMax != -1) {
					addressPart = pre [iMax];
				}
			}

			// Length includes the dot, so only three- or four-letter endings such as ".cmo" or
			// ".coom" are corrected; ".de" is left alone.
			if (topLevelPart.Length >= 4 && topLevelPart.Length <= 5) {
				int d = 0;
				int dMax = 999;
				int iMax = -1;
				for (int i = 0; i < post.Length; i++) {
					d = Utils.GetStringDistanceDL (topLevelPart, post [i]);

					if (d == 0) {
						// no change, no need to change :) (see below)
						break;
					} else if (d <= 1 && d < dMax) {
						dMax = d;
						iMax = i;
					}
				}

				if (iMax != -1) {
					topLevelPart = post [iMax];
				}
			}

			// The address is rebuilt even when nothing matched, which is why parts after a second
			// '@' are lost.
			return strParts [0] + "@" + addressPart + topLevelPart;
		}

		return mailAddress;
	}

	/// <summary>
	/// Gets the String distance DL. O means the strings are equal and a high number means they are not similar at all
	/// </summary>
	/// <returns>The String distance.</returns>
	/// <param name="a">First string.</param>
	/// <param name="b">Second string.</param>
	public static int GetStringDistanceDL(string a, string b) {
		// Distance matrix is (a.Length+1) x (b.Length+1); row 0 and column 0 hold the cost of
		// building a prefix from empty, e.g. "gmial" vs "gmail" gives 1 through the transposition
		// branch.
		var dim = new { Height = a.Length + 1, Width = b.Length + 1 };
		var dist = new int[dim.Height,dim.Width];

		//initialize edit distance matrix
		for (var item = 0; item < dim.Height; item++) {
			dist [item, 0] = item;
		}

		for (var item = 0; item < dim.Width; item++) {
			dist [0, item] = item;
		}

		// Levenshtein distance
		for (int x = 1; x < dim.Height; x++) {
			for (int y = 1; y < dim.Width; y++) {
				var cost = a[x - 1] == b[y - 1] ? 0 : 1;
				var calc1 = dist [x, y - 1] + 1;
				var calc2 = dist [x - 1, y] + 1;
				var calc3 = dist [x - 1, y - 1] + cost;
				var min = Math.Min (calc1, Math.Min (calc2, calc3));

				// Damerau Transposition
				if (x > 1 && y > 1 && a[x - 1] == b[y - 2] && a[x - 2] == b[y - 1]) {
					min = Math.Min (min, dist [x - 2, y - 2] + cost);
				}

				dist [x, y] = min;
			}
		}

		// Bottom-right cell is the distance of the full strings; an empty string yields the other
		// string's length.
		return dist [dim.Height - 1, dim.Width - 1];
	}

	public static bool IsMail(string mail) {
		return mail != null && mail.Length >= 6 && mail.IndexOf("@") > 0 && mail.IndexOf(".") > 0;
	}

	public static bool IsTMPInputFieldSelected(EventSystem eventSystem = null) {
		if (eventSystem == null) {
			eventSystem = EventSystem.current;
		}

		if (eventSystem == null) {
			return false;
		}

		var go = eventSystem.currentSelectedGameObject;
		if (go == null) {
			return false;
		}

		return (go.GetComponent<TMP_InputField>() != null);
	}

	/// <summary>
	/// Gives a shorthand for an unlimited sequence of -1, +1, - 2, + 2, -3, +3, etc. with i counting from 0.
	/// </summary>
	/// <returns>The flip flop.</returns>
	/// <param name="i">The index.</param>
	public static int SeqFlipFlop(int i) {
		// For i = 0,1,2,3,4,5 this gives 0,1,-1,2,-2,3: the magnitude is (i+1 rounded down to
		// even)/2 and the sign is minus for even i.
		return ((i % 2 == 0) ? -1 : 1) * ((i + 1 - ((i + 1) % 2)) / 2);
	}

	public static void ToggleFullscreen(int windowWidth = 1024, int windowHeight = 768) {
		//switch modes
		if (Screen.fullScreen) {
			//switch to window mode with the given window size
			Screen.SetResolution(windowWidth, windowHeight, false);
		} else {
			//get the max resolution possible and scale then
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		}
	}

	/// <summary>
	/// Deeps the clone. NOTE: its not fast so call it carefully. Inspired by http://stackoverflow.com/questions/78536/cloning-objects-in-c-sharp
	/// </summary>
	/// <returns>The clone.</returns>
	/// <param name="toClone">To clone.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T DeepClone<T>(T toClone) {
		using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Only types marked serializable survive; Unity objects cannot be cloned this way.
            formatter.Serialize(stream, toClone);
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            return (T)formatter.Deserialize(stream);
        }
    }
}
