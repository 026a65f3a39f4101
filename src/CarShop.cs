/*
 * Shows one car at a time from carList as a buyable garage: only the car at currentIndex is
 * active, and its stats, lock and price fill the UI. Start picks the index of the saved selected
 * car, the arrow buttons step through the list, and unlocking either spends stored cash or opens
 * MoreCashDialog with the shortfall. The cash label is refreshed from GameData here and whenever
 * MoreCashDialog raises UpdateCashDel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CarShop : MonoBehaviour 
{
	public List<CarToBuy> carList;
	private int currentIndex;

	public Text textCurrentCash;
	private int currentCash;

	public Button buttonNextCar;
	public Button buttonPreviousCar;

	public GameObject objLock;
	public Text textPrice;

	[Header("Speed")]
	public Slider sliderSpeed;
	public Text textSpeed;

	[Header("Handling")]
	public Slider sliderHandling;
	public Text textHandling;

	[Header("Braking")]
	public Slider sliderBraking;
	public Text textBraking;

	[Header("Life")]
	public Slider sliderLife;
	public Text textLife;

	void Start()
	{
		UpdateCash ();

		string carSelected = GameData.GetCharacterSelected();
		for (int i = 0; i < carList.Count; i++) 
		{
			CarToBuy carToBuy = carList [i];
			if (carToBuy.carName == carSelected) 
			{
				// If no car name matches the saved selection, currentIndex stays 0 and the first
				// car is shown; every other car is hidden.
				currentIndex = i;
			} 
			else 
			{
				carToBuy.gameObject.SetActive (false);
			}
		}

		carList [currentIndex].gameObject.SetActive (true);
		UpdateCarData ();
	}

	void OnEnable()
	{
		MoreCashDialog.UpdateCashDel += UpdateCash;
	}

	void OnDisable()
	{
		MoreCashDialog.UpdateCashDel -= UpdateCash;
	}

	public void ButtonPreviousCar()
	{
		// limit
		if (currentIndex > 0) 
		{
			carList [currentIndex].gameObject.SetActive (false);
			currentIndex--;
			carList [currentIndex].gameObject.SetActive (true);
			UpdateCarData ();
			SetSeleceted ();
		}
	}

	public void ButtonNextCar()
	{
		// limit
		if (currentIndex < carList.Count - 1) 
		{
			carList [currentIndex].gameObject.SetActive (false);
			currentIndex++;
			carList [currentIndex].gameObject.SetActive (true);
			UpdateCarData ();
			SetSeleceted ();
		}
	}

	public void ButtonUnlockClick()
	{
		// Cash is reread from GameData before the check, so the comparison uses the stored balance
		// even if currentCash is stale.
		currentCash = GameData.GetCash ();
		// comprueba si tiene suficiente dinero
		if (currentCash >= carList [currentIndex].price) 
		{
			string carName = carList [currentIndex].carName;
			GameData.SetCarUnloked (carName);
			carList [currentIndex].unlocked = true;

			// remove cash
			currentCash -= carList [currentIndex].price;
			GameData.SetCash (currentCash);
			UpdateCash ();

			objLock.SetActive (false);
			GameData.SetCharacterSelected (carName);

			AnalyticsIntegration.instance.EventCarPurchased (carName);
		} 
		else 
		{
			// Example: a price of 15000 with 12000 stored opens the dialog asking for 3000.
			int cashDifference = carList [currentIndex].price - currentCash;
			MoreCashDialog.instance.OpenDialog (cashDifference);
		}
	}

	/// <summary>
	/// Saves the shown car as selected only if it is unlocked, so browsing past locked cars keeps
	/// the last owned choice.
	/// </summary>
	private void SetSeleceted()
	{
		if (carList [currentIndex].unlocked) 
		{
			GameData.SetCharacterSelected (carList [currentIndex].carName);
		}
	}

	private void UpdateCash()
	{
		currentCash = GameData.GetCash ();
		textCurrentCash.text = currentCash.ToString();
	}

	private void UpdateCarData()
	{
		sliderSpeed.value = carList [currentIndex].speed;
		textSpeed.text = carList [currentIndex].speed.ToString ();

		sliderHandling.value = carList [currentIndex].handling;
		// Sliders get the raw values while labels are scaled: handling 0.5 shows as 5 and braking
		// 0.003 shows as 3.
		textHandling.text = (carList [currentIndex].handling * 10.0f).ToString ();

		sliderBraking.value = carList [currentIndex].braking;
		textBraking.text = (carList [currentIndex].braking * 1000.0f).ToString ();

		sliderLife.value = carList [currentIndex].life;
		textLife.text = carList [currentIndex].life.ToString ();

		if (carList [currentIndex].unlocked) 
		{
			objLock.SetActive (false);
		} 
		else 
		{
			objLock.SetActive (true);
			textPrice.text = carList [currentIndex].price.ToString("n0");
		}
	}
}
