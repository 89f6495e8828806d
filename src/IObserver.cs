/*
 * Callback contract; Observable passes itself as sender plus an untyped payload.
 */
using UnityEngine;

public interface IObserver {

	void OnUpdate(Observable sender, object obj);

}
