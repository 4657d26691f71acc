/*
 * Maps launch keys to actions that receive the file arguments following the key. Add registers
 * each key with its allowed file count and rejects malformed keys, bad ranges and duplicates,
 * which are compared ignoring case. TryRun parses the arguments with TryRead, looks up the key,
 * checks the file count and runs the action. It returns false rather than throwing when there is
 * no key, the key is unknown or the count is out of range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Pilot.PilotPDF
{
    public class LaunchCommandTable
    {
        public const string KEY_PREFIX = "--";
        /// <summary>
        /// As maxFiles, zero removes the upper limit.
        /// </summary>
        public const int ANY_COUNT = 0;

        private readonly Dictionary<string, Command> _commands =
            new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);

        public LaunchCommandTable Add(string key, int minFiles, int maxFiles, Action<IReadOnlyList<string>> run)
        {
            if (key == null || !key.StartsWith(KEY_PREFIX) || key.Length == KEY_PREFIX.Length)
            {
                throw new ArgumentException("Ключ команды запуска должен начинаться с '--': " + key, nameof(key));
            }

            // Parsed as minFiles below 1, or an upper limit set below minFiles. Example: (1, 0)
            // accepts any count from one up, while (2, 1) throws.
            if (minFiles < 1 || maxFiles != ANY_COUNT && maxFiles < minFiles)
            {
                throw new ArgumentException(
                    $"Неверное количество файлов для ключа '{key}': {minFiles}..{maxFiles}.");
            }

            // The null check on run happens before the insert, so a failed call registers nothing;
            // Dictionary.Add throws on a key already present, compared ignoring case.
            _commands.Add(key, new Command(minFiles, maxFiles, run ?? throw new ArgumentNullException(nameof(run))));
            return this;
        }

        public bool TryRun(string[] commandLineParameters)
        {
            if (!TryRead(commandLineParameters, out string key, out IReadOnlyList<string> files))
                return false;

            if (!_commands.TryGetValue(key, out Command command) || !command.Accepts(files.Count))
                return false;

            command.Run(files);
            return true;
        }

        /// <summary>
        /// Index 0 is skipped as the executable slot, and a null array reads as empty. Only the
        /// first key counts, and arguments before it are ignored. Files run until the next prefixed
        /// or null argument, with blank ones dropped. Example: app, x, --print, a.pdf, blank,
        /// b.pdf, --other, c.pdf gives key --print and files a.pdf, b.pdf.
        /// </summary>
        public static bool TryRead(string[] commandLineParameters, out string key, out IReadOnlyList<string> files)
        {
            key = null;
            files = new string[0];

            List<string> parameters = (commandLineParameters ?? new string[0]).Skip(1).ToList();
            int keyIndex = parameters.FindIndex(parameter =>
                parameter != null && parameter.StartsWith(KEY_PREFIX) && parameter.Length > KEY_PREFIX.Length);
            if (keyIndex < 0)
                return false;

            key = parameters[keyIndex];
            files = parameters.Skip(keyIndex + 1)
                .TakeWhile(parameter => parameter != null && !parameter.StartsWith(KEY_PREFIX))
                .Where(parameter => !string.IsNullOrWhiteSpace(parameter))
                .ToList();
            return true;
        }

        private class Command
        {
            private readonly int _minFiles;
            private readonly int _maxFiles;

            public Command(int minFiles, int maxFiles, Action<IReadOnlyList<string>> run)
            {
                _minFiles = minFiles;
                _maxFiles = maxFiles;
                Run = run;
            }

            public Action<IReadOnlyList<string>> Run { get; }

            /// <summary>
            /// Example with min 1 and max 2: counts 1 and 2 pass, while 0 and 3 fail.
            /// </summary>
            public bool Accepts(int count) => count >= _minFiles && (_maxFiles == ANY_COUNT || count <= _maxFiles);
        }
    }
}
