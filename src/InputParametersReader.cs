/*
 * Reads the command line to decide whether to open a document, and packs arguments into one
 * newline-joined message and back. IsNeedOpenFile reads the virtual-printers flag and takes the
 * last argument as a possible file path. ToMessage drops the executable slot and turns ordinary
 * arguments into absolute paths. FromMessage puts back an empty first slot, so readers that skip
 * index 0 treat the result like the original arguments.
 */
using System;
using System.Linq;
using Welletec.Pilot.Common;

namespace Welletec.Pilot.PilotPDF
{
    public class InputParametersReader
    {
        private const char MESSAGE_SEPARATOR = '\n';

        public string FilePath { get; private set; }

        public bool IsShowVirtualPrinters { get; private set; }

        /// <summary>
        /// The array needs at least one element, as Environment.GetCommandLineArgs always gives.
        /// Example: executable, flag, report.pdf is three arguments, above the limit of two, so
        /// FilePath stays report.pdf if one of the three type checks accepts it.
        /// </summary>
        public bool IsNeedOpenFile(string[] commandLineParameters)
        {
            IsShowVirtualPrinters = commandLineParameters.Contains(PilotPdfCommands.CMD_VIRTUAL_PRINTERS);
            int parametersNumber = commandLineParameters.Count();
            string parameter = commandLineParameters[parametersNumber - 1];
            FilePath = parameter.IsXpsOrPdfAlike() || parameter.IsOxpsAlike() || parameter.IsSignatureContainerAlike() ? parameter : string.Empty;
            if (IsShowVirtualPrinters)
            {
                // With the flag present, two arguments are only the executable and the flag, so
                // nothing is left to open.
                if (parametersNumber <= 2)
                {
                    FilePath = string.Empty;
                }
            }
            else
            {
                if (parametersNumber <= 1)
                {
                    FilePath = string.Empty;
                }
            }

            return !string.IsNullOrEmpty(FilePath);
        }

        public static string ToMessage(string[] commandLineParameters)
        {
            return string.Join(MESSAGE_SEPARATOR.ToString(), commandLineParameters.Skip(1).Select(ToFullPath));
        }

        /// <summary>
        /// Blank arguments and those starting with the key prefix pass through unchanged, as does
        /// any path that GetFullPath rejects; the rest no longer depend on this process's current
        /// directory.
        /// </summary>
        private static string ToFullPath(string parameter)
        {
            if (string.IsNullOrWhiteSpace(parameter) || parameter.StartsWith(LaunchCommandTable.KEY_PREFIX))
                return parameter;

            try
            {
                return System.IO.Path.GetFullPath(parameter);
            }
            catch (Exception)
            {
                return parameter;
            }
        }

        public static string[] FromMessage(string message)
        {
            string[] parameters = string.IsNullOrEmpty(message) ? new string[0] : message.Split(MESSAGE_SEPARATOR);
            // Example: message a.pdf yields an empty slot, then a.pdf; a null or empty message
            // yields only the empty slot.
            return new[] { string.Empty }.Concat(parameters).ToArray();
        }
    }
}
