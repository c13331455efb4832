/*
 * Registers unit-event observers with a global observable and defines one that turns product start
 * and finish events into push-notification updates. StartObservers builds a PushObserver and a
 * BlockingBuilding, then adds each to GlobalObservable.Instance in that order. PushObserver
 * returns the two product event types as its subscription list and maps each one to an add or
 * remove update.
 */
using System;
using System.Collections.Generic;
using ObjectControllers;
using UnityEngine;
using UnityEngine.UI;

namespace Observable
{
	public static class ObserverFactory
	{
		public static void StartObservers()
		{
			var observers = CreateAllObservers();
			StartAllObservers(observers);
		}

		private static IList<IObserver> CreateAllObservers()
		{
			IList<IObserver> observers = new List<IObserver>();

			var pushObserver = new PushObserver();
			var blockingBuilding = new BlockingBuilding();

			observers.Add(pushObserver);
			observers.Add(blockingBuilding);
			return observers;
		}

		private static void StartAllObservers(IList<IObserver> observers)
		{
			foreach (var observer in observers) GlobalObservable.Instance.AddObserver(observer);
		}
	}

	public static class UnitEventExtension
	{
		public static IList<UnitEventType> GetProductList()
		{
			// A new list is built on each call, so a caller that changes it leaves other callers'
			// lists unchanged.
			IList<UnitEventType> list = new List<UnitEventType>
			{
				UnitEventType.StartProduct,
				UnitEventType.FinishProduct
			};
			return list;
		}
	}

	public class PushObserver : IObserver
	{
		public void HandleEvent(Unit unit, UnitEventType type)
		{
			switch (type)
			{
				case UnitEventType.StartProduct:
					PushNotifications.PushManager.UpdateNot(unit, PushNotifications.PushManager.UpdateProductEnum.AddNewProduct);
					break;
				case UnitEventType.FinishProduct:
					PushNotifications.PushManager.UpdateNot(unit, PushNotifications.PushManager.UpdateProductEnum.RemoveOldProduct);
					break;
				default:
					// Any type other than the two product events throws, so only events from this
					// observer's own subscription list are handled.
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		public IList<UnitEventType> GetListForSubscribe()
		{
			return UnitEventExtension.GetProductList();
		}

		public bool CheckForSkip(Unit unit, UnitEventType type)
		{
			// Returning false means no unit or event type is skipped for this observer.
			return false;
		}
	}
}
