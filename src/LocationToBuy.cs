/*
 * Represents one buyable scene: it shows its price and a lock until unlocked, spends stored cash
 * to unlock, and loads the scene once unlocked. Every enabled instance listens to the shared
 * static UpdateCashDel and to MoreCashDialog's event, so a purchase or a reward refreshes all cash
 * labels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LocationToBuy : MonoBehaviour 
{
	public delegate void DelegateUpdateCash();
	public static event DelegateUpdateCash UpdateCashDel;

	public string sceneName;

	public int scenePrice;
	public bool sceneUnlocked;

	public Button btnGoToScene;

	public GameObject objLock;
	public Text textPrice;
	public Text textCurrentCash;

	public GameObject loadingPanel;

	private int currentCash;

	void OnEnable()
	{
		UpdateCashDel += UpdateCash;
		MoreCashDialog.UpdateCashDel += UpdateCash;
	}

	void OnDisable()
	{
		UpdateCashDel -= UpdateCash;
		MoreCashDialog.UpdateCashDel -= UpdateCash;
	}

	void Start()
	{
		UpdateCash ();

		// The go button starts disabled and the price is shown only when the inspector did not
		// pre-unlock the scene; the saved unlock state is then read.
		if (!sceneUnlocked) 
		{
			btnGoToScene.interactable = false;
			sceneUnlocked = GameData.GetLocationUnloked (sceneName);
			textPrice.text = scenePrice.ToString ("n0");
		}

		if (sceneUnlocked && objLock != null) 
		{
			objLock.SetActive (false);
			btnGoToScene.interactable = true;
		}
	}
		
	/// <summary>
	/// Compares against the currentCash cached by UpdateCash rather than rereading GameData.
	/// </summary>
	public void UnlockScene()
	{
		// comrprueba si tiene suficiente dinero
		if (currentCash >= scenePrice) 
		{
			GameData.SetLocationUnloked (sceneName);
			sceneUnlocked = true;

			// remove cash
			currentCash -= scenePrice;
			GameData.SetCash (currentCash);

			UpdateCashDel ();

			objLock.SetActive (false);
			btnGoToScene.interactable = true;

			AnalyticsIntegration.instance.EventLocationPurchased (sceneName);
		} 
		else 
		{
			int cashDifference = scenePrice - currentCash;
			MoreCashDialog.instance.OpenDialog (cashDifference);
		}
	}

	public void GoToScene()
	{
		if (sceneUnlocked) 
		{
			loadingPanel.SetActive (true);
			SceneManager.LoadScene (sceneName);
		}
	}

	private void UpdateCash()
	{
		currentCash = GameData.GetCash ();
		textCurrentCash.text = currentCash.ToString ("n0");
	}
}
