/*
 * Lightweight list views over XML result elements. Each list keeps the element it is given, and on
 * every call to GetEnumerator it walks the child nodes and wraps each in a new item object, so
 * nothing is cached and changes to the XML show up in later passes. UserIDList and BoolList can
 * also start from an empty result root in a fresh document and grow by appending result_elt
 * children, which is the same shape they read from a reply document.
 */
using System.Xml;
using System.Collections.Generic;

namespace facebook
{
public class LocationList
{
    XmlElement m_elem;
    
    public LocationList(XmlElement elem)
    {
        m_elem = elem;
    }
    
    /// <summary>
    /// The list itself cannot be used in foreach, because this returns an IEnumerable rather than
    /// an enumerator, so callers iterate over the result of this call instead.
    /// </summary>
    public IEnumerable<Location> GetEnumerator()
    {
        foreach (XmlElement child in m_elem.ChildNodes)
            yield return new Location(child);
    }
    
    public int Count
    {
        // Counts every child node, the same list the enumeration above walks.
        get { return m_elem.ChildNodes.Count; }
    }
}

public class HighSchoolList
{
    XmlElement m_elem;
    
    public HighSchoolList(XmlElement elem)
    {
        m_elem = elem;
    }
    
    public IEnumerable<HighSchool> GetEnumerator()
    {
        foreach (XmlElement child in m_elem.ChildNodes)
            yield return new HighSchool(child);
    }
    
    public int Count
    {
        get { return m_elem.ChildNodes.Count; }
    }
}

public class CollegeList
{
    XmlElement m_elem;
    
    public CollegeList(XmlElement elem)
    {
        m_elem = elem;
    }
    
    public IEnumerable<College> GetEnumerator()
    {
        foreach (XmlElement child in m_elem.ChildNodes)
            yield return new College(child);
    }
    
    public int Count
    {
        get { return m_elem.ChildNodes.Count; }
    }
}

public class WorkList
{
    XmlElement m_elem;
    
    public WorkList(XmlElement elem)
    {
        m_elem = elem;
    }
    
    public IEnumerable<Work> GetEnumerator()
    {
        foreach (XmlElement child in m_elem.ChildNodes)
            yield return new Work(child);
    }
    
    public int Count
    {
        get { return m_elem.ChildNodes.Count; }
    }
}

public class UserIDList
{
    XmlDocument m_doc;
    XmlElement m_results;
    
    public UserIDList()
    {
        m_doc = new XmlDocument();
        m_results = m_doc.CreateElement("result");
        m_doc.AppendChild(m_results);
    }
    
    // given doc, use <result> as list
    public UserIDList(XmlDocument doc)
    {
        m_doc = doc;
        // The document's root must be named result; otherwise this is null and every later call
        // throws.
        m_results = doc["result"];
    }
    
    public void AddUser(string userID)
    {
        // Elements are created by the owning document so they can be appended to its root.
        XmlElement resultElt = m_doc.CreateElement("result_elt");
        resultElt.InnerText = userID;
        m_results.AppendChild(resultElt);
    }
    
    public IEnumerable<string> GetEnumerator()
    {
        foreach (XmlElement resultElt in m_results.ChildNodes)
            yield return resultElt.InnerText;
    }
    
    public int Count
    {
        get { return m_results.ChildNodes.Count; }
    }
    
    public string ToCSV()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (XmlElement resultElt in m_results.ChildNodes)
        {
            // A comma goes before every item but the first, so ids "1", "2" and "3" give "1,2,3",
            // and an empty list gives an empty string.
            if (builder.Length > 0)
                builder.Append(',');
            builder.Append(resultElt.InnerText);
        }
        
        return builder.ToString();        
    }
}

public class BoolList
{
    XmlDocument m_doc;
    XmlElement m_results;
    
    public BoolList()
    {
        m_doc = new XmlDocument();
        m_results = m_doc.CreateElement("result");
        m_doc.AppendChild(m_results);
    }
    
    // given doc, use <result> as list
    public BoolList(XmlDocument doc)
    {
        m_doc = doc;
        m_results = doc["result"];
    }
    
    public void AddBool(bool val)
    {
        XmlElement resultElt = m_doc.CreateElement("result_elt");
        // Stored as "1" or "0". Reading compares with "1", so any other text in a reply reads as
        // false.
        resultElt.InnerText = (val ? "1" : "0");
        m_results.AppendChild(resultElt);
    }
    
    public IEnumerable<bool> GetEnumerator()
    {
        foreach (XmlElement resultElt in m_results.ChildNodes)
            yield return resultElt.InnerText == "1";  
    }
    
    public int Count
    {
        get { return m_results.ChildNodes.Count; }
    }
}


public class UserList
{
    XmlDocument m_doc;
    XmlElement m_results;
    
    public UserList(XmlDocument doc)
    { 
        m_doc = doc;
        m_results = doc["result"];
    }
    
    public IEnumerable<User> GetEnumerator()
    {
        foreach (XmlElement child in m_results.ChildNodes)
            yield return new User(child);
    }
    
    public User GetUser(int i)
    {
        // Builds a new User over the i-th child on each call; nothing is cached.
        return new User((XmlElement)m_results.ChildNodes[i]);
    }
    
    public int Count
    {
        get { return m_results.ChildNodes.Count; }
    }
}

}
// namespace facebook
