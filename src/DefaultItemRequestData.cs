/*
 * Carries the MId value that FloorMKickAction copies into its request fields.
 */
using Networking.Data;

public class DefaultItemRequestData : IItemRequestData
{
    public string MId { get; set; }
}
