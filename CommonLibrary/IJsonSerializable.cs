// The maker's CommonLibrary, written from its callers: an object that writes itself as one JSON value.
namespace CommonLibrary
{
    public interface IJsonSerializable
    {
        string ToJson();
    }
}
