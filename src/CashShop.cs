/*
 * Hides the restore-purchases button at start and closes the cash shop dialog on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashShop : MonoBehaviour 
{
	public GameObject objCashShopDialog;
	public GameObject buttonRestorePurchases;

	void Start()
	{
		buttonRestorePurchases.SetActive (false);
	}

	public void ButtonCloseDialog()
	{
		objCashShopDialog.SetActive (false);
	}
}
