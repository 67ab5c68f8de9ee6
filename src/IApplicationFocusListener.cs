/*
 * Lets objects react when the application gains or loses focus.
 */
namespace ZenroTia
{
    public interface IApplicationFocusListener
    {
        public void OnApplicationFocus(bool focus);
    }
}
