/*
 * Holds the red, green, blue and amber duty cycles that TransmitData writes.
 */
using System;

namespace RgbaColorMixingDesktop
{
    class RgbaData
    {
        public UInt16 redDutyCycle;
        public UInt16 greenDutyCycle;
        public UInt16 blueDutyCycle;
        public UInt16 amberDutyCycle;
    }
}
