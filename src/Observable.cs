/*
 * Keeps a list of observers and, when a subclass calls NotifyObservers, passes itself and a
 * payload to each one.
 */
using System.Collections.Generic;
using UnityEngine;

public class Observable : MonoBehaviour {

	private List<IObserver> observers;

    public Observable()
    {
        observers = new List<IObserver>();
    }
	
	public void AddObserver(IObserver observer) {
        // There is no duplicate check, so an observer added twice is notified twice.
        observers.Add(observer);
    }

	public void RemoveObserver(IObserver observer) {
        observers.Remove(observer);
    }

	protected void NotifyObservers(object obj) {
        foreach(var observer in observers) {
            observer.OnUpdate(this, obj);
        }
    }
}
