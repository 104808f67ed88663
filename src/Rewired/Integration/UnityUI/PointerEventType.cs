/*
 * Two-value enumeration distinguishing mouse pointer events from touch pointer events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI {
	public enum PointerEventType {
		Mouse, Touch
	}
}
