/*
 * Numbered codes used across the program: outcome codes for loads and saves, kinds of records an
 * attachment links to, and file types.
 */
namespace prirorel.RemoteTechObj
{
    public enum LoadCode
    {
        Success,
        Failure,
        Doesnt_Exist,
        InvalidArgument,
        NotImplemented,
        GeneralDatabaseFailure,
        AuthenticationFailure,
    }

    public enum SaveCode
    {
        Success,
        Failure,
        SynchFailure_ChangeCollision,
        InvalidArgument,
        NotImplemented,
        GeneralDatabaseError,
        AuthenticationFailure,
        NoConnection,
        NotInitialized,
    }

    /// <summary>
    /// Values are fixed explicitly, so reordering members won't shift them; no member uses 4.
    /// </summary>
    public enum LinkTypes
    {
        Unknown = 0,
        NoFiles_PlaceHolder = 1,
        ServiceCalls = 2,
        Customers = 3,
        Models = 5,
        Items = 6,
        Contracts = 7,
        Equipments = 8,
    }

    /// <summary>
    /// DBFileTypeID stored with an attachment (WebApp_Attachment_Add).
    /// </summary>
    public enum FileTypes
    {
        REPORT = 1,
    }
}
