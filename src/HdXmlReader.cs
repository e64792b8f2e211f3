using System;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// XmlReader that loads XML documents from text resources.
/// </summary>

public class HdXmlReader
{
    // pass in the path to an xml resource
    public HdXmlReader( string filePath )
    {
        // we strip the extension here since resources are loaded without it
        string pathWithoutExtension = Path.ChangeExtension(filePath, null);

        // Resource paths are given without an extension, so "data/items.xml" is loaded as
        // "data/items". A null here is reported by InternalLoad.
        TextAsset textAsset = HdResources.Load(pathWithoutExtension, typeof(TextAsset)) as TextAsset;

        InternalLoad(textAsset, filePath);
    }
    // a more direct way to load the XML from an already loaded text asset
    public HdXmlReader( TextAsset textAsset, string filePath )
    {
        InternalLoad(textAsset, filePath);
    }

    /// <summary>
    /// Return XMLDocument reference.  
    /// </summary>
    /// <returns></returns>
    public XmlDocument GetDoc()
    {
        return mXmlDoc;
    }

    /// <summary>
    /// Return status of the load.  True means there was no error during Load.
    /// </summary>
    public bool IsOkay
    {
        get
        {
            return mIsOkay;
        }
    }

    /////////////////////////////////
    //    private member variables
    /////////////////////////////////
    private XmlDocument mXmlDoc;
    private bool mIsOkay;

    private void InternalLoad(TextAsset textAsset, String filePath)
    {
        // The flag starts false, so every early return leaves the reader marked as failed.
        mIsOkay = false;
        HdDebug.Log(String.Format("Loading XML File: {0}...", filePath));

        if (textAsset == null)
        {
            // the resource wasn't included or the file doesn't exist
            HdDebug.Error(String.Format("Failed to load text assest '{0}'.\n", filePath));
            return;
        }

        // An empty asset is treated as a failure, but it is only logged and not sent to the error
        // log.
        if (textAsset.bytes.Length == 0)
        {
            HdDebug.Log(String.Format("Text assest '{0}' has zero size.\n", filePath));
            return;
        }

        MemoryStream reader = new MemoryStream(textAsset.bytes);
        if (null == reader)
        {
            HdDebug.Log(String.Format("Failed to create memory stream."));
            return;
        }
        reader.Seek(0, SeekOrigin.Begin);
        // The flag is set before parsing, and each catch below clears it again.
        mIsOkay = true;

        XmlReaderSettings settings = new XmlReaderSettings();
        // Comment nodes are dropped, so code walking the document never sees them.
        settings.IgnoreComments = true;

        // The document object is created before parsing, so GetDoc can return a partly loaded
        // document when IsOkay is false. It returns null after an early return.
        mXmlDoc = new XmlDocument();
        try
        {
            XmlReader xmlReader = XmlReader.Create(reader, settings);
            // Any exception type not listed below leaves the constructor with the flag still true.
            mXmlDoc.Load(xmlReader);
        }
        catch (FileNotFoundException e)
        {
            HdDebug.Log(String.Format("Exception: {0}", e));
            mIsOkay = false;
        }
        catch (System.IO.IsolatedStorage.IsolatedStorageException e)
        {
            HdDebug.Log(String.Format("Exception: {0}", e));
            mIsOkay = false;
        }
        catch (XmlException e)
        {
            HdDebug.Log(String.Format("Exception: {0}", e));
            mIsOkay = false;
        }
        catch (ArgumentOutOfRangeException e)
        {
            HdDebug.Log(String.Format("Exception: {0}", e));
            mIsOkay = false;
        }
        if (mIsOkay)
        {
            HdDebug.Log(String.Format("Loaded XML {0} with size {1}.", filePath, textAsset.bytes.Length));
        }
        else
        {
            HdDebug.Error(String.Format("Failed to load XML {0} with size {1}.", filePath, textAsset.bytes.Length));
        }
    }
}
