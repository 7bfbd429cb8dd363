/*
 * Holds one CPU usage sample as user, system and idle values, along with a sadf command string, an
 * SVG file name and separate error holders for the SVG output and the sampled data.
 */
using Welletec.GARVANEX.Common;


namespace Welletec.GARVANEX.Console.Data;

public class CPUMetrics
{
        public double UserCPU;

        public double SystemCPU;

        public double IdleCPU;

        public string sadfCommand = "sadf -g -T -O autoscale";
        public string svgFile = "cpudata.svg";

        public FunctionalError SVGError = new FunctionalError();
        public FunctionalError DataError = new FunctionalError();
    
        /// <summary>
        /// Leaves all three usage values at 0 and keeps the default command, file name and error
        /// objects.
        /// </summary>
        public CPUMetrics()
        {
        }

        public CPUMetrics(double userCPU, double systemCPU, double idleCPU)
        {
            UserCPU = userCPU;
            SystemCPU = systemCPU;
            IdleCPU = idleCPU;
        }
}
