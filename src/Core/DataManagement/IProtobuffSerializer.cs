/*
 * Contract for types that write themselves as Protobuf to a CodedOutputStream and expose a parser
 * for reading back.
 */
using Google.Protobuf;

namespace Core.DataManagement
{
    public interface IProtobuffSerializer
    {
        void WriteTo(CodedOutputStream output);
        MessageParser GetParser();
    }
}
