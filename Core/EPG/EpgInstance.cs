/*
 * Gives the program one shared guide store, made once and never replaced.
 */
using CPC.Epg;

namespace EPG
{
    public static class EpgInstance
    {
        public static readonly EpgStorage MainStorage = new EpgStorage();
    }
}
