/*
 * Event payload that carries a string sid and a GameObject Item.
 */
using System;
using UnityEngine;

	public class SaleEventArg : EventArgs
	{
		public SaleEventArg ()
		{
		}

		public string sid{get;set;}
		public GameObject Item{get;set;}
	}
