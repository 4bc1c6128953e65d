/*
 * Values 0 to 11 run implicitly from Village through Basement, then None and the later shapes are
 * pinned at 12 to 15, so None is not zero.
 */
namespace ShroudDatabase
{
    public enum PlotShape
    {
        Village,
        Town,
        City,
        Castle,
        Row,
        ExtendedRow,
        DoubleRow,
        WaterVillage,
        WaterTown,
        WaterCity,
        Keep,
        Basement,
		None = 12,  
		PlayerTown = 13, // Something like a camp - not clearable
		WaterKeep = 14,
		WaterCastle = 15,
    }
}
