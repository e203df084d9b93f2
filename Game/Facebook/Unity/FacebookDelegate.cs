namespace Facebook.Unity
{
    using UnityEngine;

    // Success/Cancel/Error Callback from the ShareDialog.
    public delegate void FacebookDelegate<T>(T result)
            where T : IResult;
}
