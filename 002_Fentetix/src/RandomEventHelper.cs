/*
 * Invokes one of several UnityEvents chosen at random, with each event's chance in proportion to
 * its weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RandomEventHelper : MonoBehaviour {

    /// <summary>
    /// Serializable so that the list can be edited in the inspector.
    /// </summary>
    [Serializable]
    public struct WeightedEvent {
        public UnityEvent EventInstance;
        public int BaseWeight;
        public int LuckWeight;
        [HideInInspector]
        public int CalculatedWeight;   
    }

    int TotalWeight;

    public List<WeightedEvent> WeightedEvents = new List<WeightedEvent>();

    System.Random rand;

    void Start() {
        rand = new System.Random();
    }

    public void StartWeightedEvent() {
        CalculateWeights();
        UnityEvent theResult = GetRandomEvent();
        if (null != theResult) {
            theResult.Invoke();
        }
    }

    void CalculateWeights() {
        TotalWeight = 0;
        for(int i = 0; i < WeightedEvents.Count; i++) {
            // The list indexer returns a copy of the struct, so the changed copy is written back.
            WeightedEvent newWeightedEvent = WeightedEvents[i];
            newWeightedEvent.CalculatedWeight = newWeightedEvent.BaseWeight;
            WeightedEvents[i] = newWeightedEvent;
            TotalWeight += newWeightedEvent.CalculatedWeight;
        }
    }

    UnityEvent GetRandomEvent() {
        // With weights 1 and 3, the roll is between 0 and 3. A roll of 0 picks the first event,
        // and a roll of 2 becomes 1 after subtracting 1, which picks the second. If every weight
        // is 0, Next(0,0) returns 0, nothing matches, and no event is invoked.
        int currentWeight = rand.Next(0, TotalWeight);
        UnityEvent theResult = null;
        foreach(WeightedEvent weightedEvent in WeightedEvents) {
            if (currentWeight < weightedEvent.CalculatedWeight) {
                theResult = weightedEvent.EventInstance;
                break;
            } else {
                currentWeight -= weightedEvent.CalculatedWeight;
            }
        }
        return theResult;
    }
}
