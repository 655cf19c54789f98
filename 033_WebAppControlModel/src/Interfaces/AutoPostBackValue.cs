/*
 * Auto-postback settings for controls; several aliases share a value, so None and Disabled equal
 * False, Request equals True, RequestSilent equals NoValidationSilent, and the further kinds start
 * at 4.
 */
namespace WebApp.ControlModel.Interfaces
{
    public enum AutoPostBackValue
    {
        False = 0,
        True = 1,
        WithoutValidation = 2,
        NoValidationSilent = 3,
        // Names the controls use.
        None = False,
        Disabled = False,
        Request = True,
        RequestSilent = NoValidationSilent,
        RequestWithPostData = 4,
        WithEvents = 5,
        OnChangeKeys = 6,
        OnChangeKeysNOnSelectionChange = 7,
        NNoCurrencyValidation = 8,
    }
}
