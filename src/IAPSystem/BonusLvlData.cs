/*
 * Holds one settable string path, optionally given when it is constructed.
 */
namespace IAPSystem
{
    public class BonusLvlData
    {
        public BonusLvlData()
        {
        }

        public BonusLvlData(string path)
        {
            SidPath = path;
        }

        public string SidPath { get; set; }
    }
}
