/*
 * Exception that carries a numeric error code alongside its message. Constructors given no code
 * keep the UNKNOWN default, and Code casts the stored integer back to the enum.
 */
using System;
        
namespace facebook
{

public class FacebookException : Exception
{
    int m_errorCode = (int)FacebookErrorCode.UNKNOWN;
    
    public FacebookException() {}
    public FacebookException(FacebookErrorCode errorCode, string msg) : base(msg)
    {
        m_errorCode = (int)errorCode;
    }
    public FacebookException(int errorCode, string msg) : base(msg)
    {
        m_errorCode = errorCode;
    }
    public FacebookException(string msg) : base(msg) {}
    public FacebookException(string msg, Exception inner) : base(msg, inner) {}
    
    
    public FacebookErrorCode Code
    {
        get { return (FacebookErrorCode)m_errorCode; }
    }
}
    
}
// namespace facebook
