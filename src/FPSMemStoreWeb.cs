/*
 * Sends each record to WebStoreAddress as its own HTTP POST of form fields built from the record's
 * key/value data. Each record gets a new WebClient and a fresh GUID as the async user token, so
 * Store returns without waiting for any response.
 */
using System;
using System.Net;
using System.Collections.Specialized;
using System.Collections.Generic;

public class FPSMemStoreWeb : FPSMemStoreAbstract
{
	public string WebStoreAddress;

	public FPSMemStoreWeb ()
	{

	}

	override public void Store(FPSMemRecord[] records)
	{
		foreach(FPSMemRecord record in records)
		{ Store(record); }
	}

	private void Store(FPSMemRecord record)
	{
		// Uses async web method to not block the caller's thread
		CreateWebClient().UploadValuesAsync(new Uri(WebStoreAddress), "POST", CreateParams(record), Guid.NewGuid().ToString());
	}

	private WebClient CreateWebClient()
	{
		return new WebClient();
	}

	private NameValueCollection CreateParams(FPSMemRecord record)
	{
		NameValueCollection nvc = new NameValueCollection();

		foreach(KeyValuePair<string, object> kvp in record.Data())
		{ nvc.Add(kvp.Key, kvp.Value.ToString()); }

		return nvc;
	}
}
