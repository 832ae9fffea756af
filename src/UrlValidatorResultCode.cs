namespace Obrotro.DeliveryServices.CoreUtilities
{
    /// <summary>
    /// Result of UrlValidator.Validate: Valid, or the first rule the URL fails, in the order the
    /// checks run.
    /// </summary>
    public enum UrlValidatorResultCode
    {
        Valid,

        NotWellFormed,

        InvalidFormatHost,

        InvalidHostFqdn,

        UserInfoNotAllowed,

        QueryStringNotAllowed,

        FragmentNotAllowed,

        AlreadyInTheList,

        PathNotAllowed,

        InvalidScheme
    }
}
