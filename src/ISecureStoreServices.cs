namespace MeldeTia
{
    /// <summary>
    /// The platform's secure store (the Android Keystore, the iOS Keychain): keeps a secret, such
    /// as the password remembered for the next login, out of the app's own database. A name
    /// never stored gives null.
    /// </summary>
    public interface ISecureStoreServices
    {
        string GetSecret(string name);
        void SetSecret(string name, string value);
    }
}
