/*
 * Carries a placeholder and a removed flag; both are set once, in the constructor.
 */
using UnityEngine;

public class PlaceholderChangeEventArgs {
	public PlaceholderChangeEventArgs(PlaceholderController placeholder, bool removed) {
		Placeholder = placeholder;
		Removed = removed;
	}

	public PlaceholderController Placeholder { get; private set; }
	public bool Removed { get; private set; }
}
