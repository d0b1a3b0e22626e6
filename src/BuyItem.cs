using UnityEngine;

/// <summary>
/// Utilizado no botão de compra de um item disponível na loja.
/// </summary>

public class BuyItem : MonoBehaviour {
	public Transform itemParent;

	/// <summary>
	/// Soft or hard currency items are paid from player cash; any other type is a cash pack that
	/// adds itemPackAmount.
	/// </summary>
	void Buy() {
		ItemInfo iInfo = itemParent.GetComponent<ItemInfo>();
		string playerPrefItemID = iInfo.playerPrefID;

		// Não é um pacote de dinheiro?
		if (iInfo.currencyType == ItemInfo.ItemCurrencyType.SOFT_CURRENCY ||
		    iInfo.currencyType == ItemInfo.ItemCurrencyType.HARD_CURRENCY)
		{
			// Tenho dinheiro suficiente?
			if (GameKeys.GetPlayerCash() >= (int)iInfo.price)
			{
				// Registra no flurry
				if (Flurry.instance)
				{
					// Clears earlier event data so only this purchase's parameter is sent.
					Flurry.instance.ClearData();
					Flurry.instance.AddData("Item Bought", iInfo.playerPrefID);
					Flurry.instance.SendData("Store");
				}

				// Guardo o produto na minha lista de locais
				GameKeys.SetItemAmount(playerPrefItemID, 1, false);

				// Atualizo a visualização
				Transform t=itemParent.Find("Total");	// Não posso usar a variável porque esta estava pegando o filho "Total" da família do pai
				// Found under itemParent itself; a missing Total label is skipped here.
				if (t!=null)
					t.GetComponent<UILabel>().text = GameKeys.GetItemAmount(playerPrefItemID).ToString();

				// Atualizo a visualização (pois ocorreu um bug uma vez quando faltava esta linha de baixo)
				transform.parent.Find("Total").GetComponent<UILabel>().text = GameKeys.GetItemAmount(playerPrefItemID).ToString();

				// Debito da conta do jogador
				GameKeys.SetPlayerCash(-(int)iInfo.price, false);

				// Atualiza o display de dinheiro
				StoreManager.instance.UpdateCash();
			}
			else
			{
				Localization l = Localization.instance;
				// Verifica se pode comprar dinheiro em IAP
				if (Constants.businessModel != Constants.BUSINESS_MODEL.FREE_WITH_ADS && Constants.businessModel != Constants.BUSINESS_MODEL.PAID)
				{
					// Confirm opens the get-cash popup when the player accepts the buy button.
					PopupManager.instance.actionConfirm += Confirm;
					PopupManager.instance.Show(l.Get("not_enough_cash"), l.Get("buy_more_cash"), l.Get ("buy"), string.Empty, PopupManager.PopupLayout.TwoButtonsPopup, true, true);
				}
				else
				{
					// These business models sell no cash, so the popup only informs.
					PopupManager.instance.Show(l.Get("not_enough_cash"), l.Get("you_need_more_cash"), l.Get("ok"), string.Empty, PopupManager.PopupLayout.TwoButtonsPopup, true, false);

				}
			}
		}
		else
		{
			// Nada, adiciono o ganho
			GameKeys.SetPlayerCash(iInfo.itemPackAmount, false);

			// Atualiza o display de dinheiro
			StoreManager.instance.UpdateCash();
		}
	}

	/// <summary>
	/// Popup confirm handler that shows the cash purchase popup.
	/// </summary>
	private void Confirm ()
	{
		PopupGetCashManager.instance.Show(true);
	}
}
