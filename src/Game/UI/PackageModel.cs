/*
 * Builds one store package entry from an XML element: an id attribute, a package type, numeric
 * title and description ids, optional literal title and description text, and optional per-store
 * links read from a Links child. All parsing happens once, in the constructor, and afterwards the
 * public fields are plain data. Instances compare by id so that a sorted list puts the highest id
 * first.
 */
using System;
using System.Xml.Linq;

namespace Game.UI
{
  public class PackageModel : IModel, IComparable<PackageModel>
  {
    #region Fields
    public GameData.ProductPackage Type;
    public int TitleId;
    public int DescId;
    /// <summary>
    /// Literal title text from the Title element; it stays null when that element is absent, and
    /// TitleId is read separately.
    /// </summary>
    public string TitleOverride;
    public string DescOverride;
    public LinkModel Link;
    #endregion

    #region Constant Fields
    private const string XML_ID     = "id";
    private const string XML_PACK     = "Type";
    private const string XML_NAME_ID  = "TitleId";
    private const string XML_DESC_ID  = "ContentId";
    private const string XML_NAME   = "Title";
    private const string XML_DESC   = "Content";
    private const string XML_LINK   = "Links";
    private const string XML_STEAM    = "Steam";
    private const string XML_MAC    = "Mac";
    private const string XML_GOG    = "Gog";
    private const string XML_ORIGIN   = "Origin";
    private const string XML_UNKNOWN  = "Unknown";
    #endregion

    #region Properties
    public int ID { get { return m_ID; } }
    #endregion

    #region Member Variables
    private int m_ID;
    #endregion

    #region Functions
    public PackageModel(XElement parentXML)
    {
      // A null element leaves every field at its default, including Link, which stays null here
      // instead of holding an empty LinkModel.
      if (parentXML == null)
      {
        return;
      }

      Link = new LinkModel();

      var xml = parentXML.Attribute(XML_ID);
      if (xml != null)
      {
        // int.TryParse writes 0 into m_ID when the text is not an integer, so a malformed id reads
        // as 0 instead of throwing.
        int.TryParse(xml.Value, out m_ID);
      }

      var xmlElement = parentXML.Element(XML_PACK);
      if (xmlElement != null)
      {
        // Enum.Parse is case-sensitive with this overload and throws if the text names no
        // ProductPackage member, so such a value ends construction with an exception.
        Type = (GameData.ProductPackage)Enum.Parse(typeof(GameData.ProductPackage), xmlElement.Value);
      }

      xmlElement = parentXML.Element(XML_NAME_ID);
      if (xmlElement != null)
      {
        int.TryParse(xmlElement.Value, out TitleId);
      }

      xmlElement = parentXML.Element(XML_DESC_ID);
      if (xmlElement != null)
      {
        int.TryParse(xmlElement.Value, out DescId);
      }

      xmlElement = parentXML.Element(XML_NAME);
      if (xmlElement != null)
      {
        TitleOverride = xmlElement.Value;
      }

      xmlElement = parentXML.Element(XML_DESC);
      if (xmlElement != null)
      {
        DescOverride = xmlElement.Value;
      }

      xmlElement = parentXML.Element(XML_LINK);
      if (xmlElement != null)
      {
        // Each store link is optional, and a missing child leaves that LinkModel field null.
        var xmlLink = xmlElement.Element(XML_STEAM);
        if (xmlLink != null)
        {
          Link.SteamUrl = xmlLink.Value;
        }

        xmlLink = xmlElement.Element(XML_MAC);
        if (xmlLink != null)
        {
          Link.MacStoreUrl = xmlLink.Value;
        }

        xmlLink = xmlElement.Element(XML_GOG);
        if (xmlLink != null)
        {
          Link.GogUrl = xmlLink.Value;
        }

        xmlLink = xmlElement.Element(XML_ORIGIN);
        if (xmlLink != null)
        {
          Link.OriginUrl = xmlLink.Value;
        }
        
        xmlLink = xmlElement.Element(XML_UNKNOWN);
        if (xmlLink != null)
        {
          Link.UnknownUrl = xmlLink.Value;
        }
      }
    }

    public int CompareTo(PackageModel other)
    {
      // The operands are swapped to give descending order: with ids 3 and 7, 3.CompareTo(7-model)
      // evaluates 7.CompareTo(3) = 1, so 7 sorts before 3.
      return other.ID.CompareTo(ID);
    }
    #endregion

    public class LinkModel
    {
      public string SteamUrl;
      public string MacStoreUrl;
      public string GogUrl;
      public string OriginUrl;
      public string UnknownUrl;
    }
  }
}
