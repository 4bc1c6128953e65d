using System;
using UnityEngine;

namespace ShroudDatabase
{
    /// <summary>
    /// Each symbol has its own bit, so they combine with |: Honesty | Valor is 5.
    /// </summary>
    [FlagsAttribute]
    public enum AstrologySymbol
    {
        Honesty = 1,
        Compassion = 2,
        Valor = 4,
        Justice = 8,
        Sacrifice = 16,
        Honor = 32,
        Spirituality = 64,
        Humility = 128,
        Truth = 256,
        Love = 512,
        Courage = 1024,
        EthicalHedonism = 2048
    }
}
