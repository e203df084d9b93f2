namespace Facebook.Unity
{
    using System.Collections.Generic;

    // Result from the ShareDialog with information depending on success/cancel/error.
    public interface IResult
    {
        // Error message, if any, to display to user
        string Error
        {
            get;
        }

        // Raw result of dialog, mainly used in debugging.
        IDictionary<string, object> ResultDictionary
        {
            get;
        }

        // The result string from the native implementation. If this is not a JSON
        // string, use the ResultDictionary instead.
        string RawResult
        {
            get;
        }

        // True if the share was cancelled.
        bool Cancelled 
        { 
            get; 
        }
    }

    /// <summary>
    /// Internal, so CallbackId is visible only inside the SDK assembly. Public callers see plain
    /// IResult.
    /// </summary>
    internal interface IInternalResult : IResult
    {
        // Specifies the callback Id of the methodcall.
        string CallbackId
        {
            get;
        }
    }

    /// <summary>
    /// Separate from ILoginResult even though both expose AccessToken, so handlers can tell a
    /// refresh from a login.
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken
        {
            get;
        }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken
        {
            get;
        }
    }

    public interface IShareResult : IResult
    {
        string PostId
        {
            get;
        }
    }

    public interface IPayResult : IResult
    {
        /// <summary>
        /// A number alongside the string Error from IResult.
        /// </summary>
        long ErrorCode
        {
            get;
        }
    }

    public interface IGroupCreateResult : IResult
    {
        string GroupId
        {
            get;
        }
    }

    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Holds list-shaped responses, while ResultDictionary holds object-shaped ones.
        /// </summary>
        IList<object> ResultList
        {
            get;
        }

        UnityEngine.Texture2D Texture
        {
            get;
        }
    }

    public interface IAppLinkResult : IResult
    {
        string Url
        {
            get;
        }

        string TargetUrl
        {
            get;
        }

        string Ref
        {
            get;
        }

        IDictionary<string, object> Extras
        {
            get;
        }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID
        {
            get;
        }

        /// <summary>
        /// Recipients of the request.
        /// </summary>
        IEnumerable<string> To
        {
            get;
        }
    }
}
