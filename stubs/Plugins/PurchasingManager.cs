// Stand-in for PurchasingManager, the game's door to app-store billing; billing is not rebuilt.
// The products are the price texts set in the Inspector, product data counts as received and
// payments as allowed, and every purchase ends unpaid on the next frame. Only a test's own call to
// ApproveNextPurchase makes a purchase end paid, and only a test's own call to SetStoreAnswers makes
// the store report no product data or no payments.
using UnityEngine;

public class PurchasingManager : MonoBehaviour
{
	public delegate void PurchaseCompleteCallback(bool success, int productIndex);

	public string[] m_priceTexts = new string[0];

	private PurchaseCompleteCallback m_pendingCallback;
	private int m_pendingProduct = -1;
	private bool m_approveNextPurchase = false;
	private bool m_hasReceivedProductData = true;
	private bool m_canMakePayments = true;

	public int GetNumProducts()
	{
		return m_priceTexts.Length;
	}

	public string GetPriceTextForProduct(int index)
	{
		return m_priceTexts[index];
	}

	public bool HasReceivedProductData()
	{
		return m_hasReceivedProductData;
	}

	public bool CanMakePayments()
	{
		return m_canMakePayments;
	}

	/// <summary>
	/// For tests only: what the store answers about its product data and the account's payments.
	/// </summary>
	public void SetStoreAnswers(bool hasReceivedProductData, bool canMakePayments)
	{
		m_hasReceivedProductData = hasReceivedProductData;
		m_canMakePayments = canMakePayments;
	}

	/// <summary>
	/// Refused while another purchase is pending or for an unknown product.
	/// </summary>
	public bool TryPurchaseProduct(int index, PurchaseCompleteCallback callback)
	{
		if (m_pendingCallback != null || index < 0 || index >= GetNumProducts())
		{
			return false;
		}

		m_pendingCallback = callback;
		m_pendingProduct = index;
		return true;
	}

	/// <summary>
	/// For tests only: the pending or next purchase ends paid.
	/// </summary>
	public void ApproveNextPurchase()
	{
		m_approveNextPurchase = true;
	}

	void Update()
	{
		if (m_pendingCallback == null)
		{
			return;
		}

		PurchaseCompleteCallback callback = m_pendingCallback;
		bool paid = m_approveNextPurchase;
		m_pendingCallback = null;
		m_approveNextPurchase = false;
		callback(paid, m_pendingProduct);
	}
}
