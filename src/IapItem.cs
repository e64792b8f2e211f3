/*
 * Holds one store product. The id, type and integer cent price are set when it is built. Title,
 * description, currency code and the decimal and text prices start as defaults and are filled in
 * later by SetProductInfo. All values are read through getter-only properties.
 */
using System;

// Represents a purchasable item from the store
public class IapItem
{
	/// <summary>
	/// Constructor
	/// </summary>
	public IapItem( string id, IapItem.eType type, decimal priceAsDecimal, string priceAsString, int priceInCents )
	{
		mId = id;
		mType = type;
		mPriceCents = priceInCents;
		
		mTitle = string.Empty;
		mDescription = string.Empty;		
		// Until SetProductInfo runs, the currency reads USD, the text price is empty and the
		// decimal price is 0, whatever prices were passed to the constructor.
		mCurrencyCode = "USD";
		mPriceAsString = string.Empty;
		mPriceAsDecimal = 0;
	}
	
	/// <summary>
	/// Destructor
	/// </summary>
	~IapItem()
	{
	}
	
	/// <summary>
	/// Set details of this product
	/// </summary>
	public void SetProductInfo( string title, string desc, decimal priceAsDecimal, string priceAsString, string currencyCode )
	{
		mTitle = title;
		mDescription = desc;
		mCurrencyCode = currencyCode;

		mPriceAsDecimal = priceAsDecimal;
		mPriceAsString = priceAsString;
	}
	
	/// <summary>
	/// Types of IAP product
	/// </summary>
	public enum eType
	{
		Invalid = 0,
		Currency,
		Pack,
	};
	
	// Public Members		
	public string id					{ get { return mId; } }
	public string Title					{ get { return mTitle; } }
	public string Description			{ get { return mDescription; } }
	
	public string PriceAsString			{ get { return mPriceAsString; } }
	/// <summary>
	/// SetProductInfo never updates this value, so it stays as given at construction even after
	/// PriceAsDecimal changes.
	/// </summary>
	public int PriceInCents				{ get { return mPriceCents; } }
	public decimal PriceAsDecimal		{ get { return mPriceAsDecimal; } }
	public string CurrencyCode			{ get { return mCurrencyCode; } }
	
	public eType Type					{ get { return mType; } }

	// Private Members
	private string mId;	
	private eType mType;
	
	private string mTitle;
	private string mDescription;
	private string mCurrencyCode;
	
	private int mPriceCents;
	private decimal mPriceAsDecimal;
	private string mPriceAsString;
}
