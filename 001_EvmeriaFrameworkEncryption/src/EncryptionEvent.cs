/*
 * Handler signature whose ref flag lets a handler change whether encryption continues.
 */
namespace Evmeria.Framework.Encryption
{
    public delegate void EncryptionEvent(object sender, ref bool continueEncryption);
}
