/*
 * Holds a zone's start index and count for both generators and modulators, plus arrays of
 * Generator and Modulator objects set through the properties.
 */
using System;

namespace FrameWork
{
    public class Zone
    {
        internal ushort generatorIndex;
        internal ushort modulatorIndex;
        internal ushort generatorCount;
        internal ushort modulatorCount;

        Modulator[] modulators;
        Generator[] generators;

        public override string ToString() {
            // Each kind prints as count then index. For example, generatorCount 3 with
            // generatorIndex 10 gives "Gens:3 10".
            return String.Format("Zone {0} Gens:{1} {2} Mods:{3}", generatorCount, generatorIndex, modulatorCount, modulatorIndex);
        }

        public Modulator[] Modulators {
            get { return modulators; }
            set { modulators = value; }
        }

        public Generator[] Generators {
            get { return generators; }
            set { generators = value; }
        }
    }
}
