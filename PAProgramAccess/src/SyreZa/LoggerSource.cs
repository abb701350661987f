/*
 * Sources a log entry can be tagged with. Each member's integer value follows its position in the
 * list.
 */
namespace SyreZa
{
    public enum LoggerSource
    {
        MELDANOR_Application,
        MELDANOR_Service,
        MELDANOR_Dat,
        MELDANOR_Tile,
        WELVEMEX_Service,
        WELVEMEX_Application,
        WELVEMEX_Console,
        WELVEMEX_MobilityCenterTileLink,//Mobility tile for WELVEMEX
        MELDANOR_HistoricalDatGen,
        MELDANOR_HistoricalDatViewer
        
    }
    
}
