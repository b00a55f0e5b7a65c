// Stand-in for the Amazon shopping plugin: the shopping popup's settings are kept and nothing is
// shown or bought; the service's status and purchase responses reach the subscribers only when the
// host delivers one.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AmazonShopping
{
	// Host side: the settings of the last popup asked for, and how many were asked for.
	public static string category;
	public static string searchTerm;
	public static float exchangeRate;
	public static string currency;
	public static int popupsShown;

	public static void Initialize()
	{
		Debug.Log("AmazonShopping: Initialize");
	}

	public static void SetCategory(string value)
	{
		category = value;
	}

	public static void SetSearchTerm(string value)
	{
		searchTerm = value;
	}

	public static void SetExchangeRate(float value)
	{
		exchangeRate = value;
	}

	public static void SetCurrency(string value)
	{
		currency = value;
	}

	public static void ShowPopup()
	{
		popupsShown++;
		Debug.Log("AmazonShopping: ShowPopup " + category + " " + searchTerm);
	}
}

public static class AmazonShoppingManager
{
	public static event Action<bool> ServiceStatusResponseHandler;
	public static event Action<List<float>> PurchaseResponseHandler;

	// Host side: the service reports whether it is ready.
	public static void ServiceStatusResponse(bool ready)
	{
		if (ServiceStatusResponseHandler != null) ServiceStatusResponseHandler(ready);
	}

	// Host side: the service reports the prices of the products bought.
	public static void PurchaseResponse(List<float> prices)
	{
		if (PurchaseResponseHandler != null) PurchaseResponseHandler(prices);
	}
}
