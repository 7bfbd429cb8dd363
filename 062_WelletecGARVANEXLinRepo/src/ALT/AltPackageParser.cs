/*
 * Pulls binary package records out of a downloaded, decompressed ALT pkglist by scanning its raw
 * bytes rather than decoding headers field by field. ParsePkglistContentFromUrlAsync loads the
 * whole temp file into one byte array and hands it to ParsePackages. ParsePackages looks for a
 * three-byte marker and lets ParseSinglePackageFlexible consume one record at a time through a
 * shared ref position. The first five NUL-terminated strings of a record are taken in order as
 * name, version, release, summary and description. The remaining strings are grouped into sections
 * by long NUL runs, and the section that looks most like a dependency list supplies architecture,
 * source RPM, requires and files.
 */
using System.IO.Compression;
using System.Text;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.LinRepo.ALT
{
    public class AltPackageInfo
    {
        public string Name { get; set; } = string.Empty;

        public string Version { get; set; } = string.Empty;

        public string Release { get; set; } = string.Empty;

        public string Architecture { get; set; } = string.Empty;

        public string Summary { get; set; } = string.Empty;

        public string SourceRpm { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public List<string> Requires { get; set; } = [];

        /// <summary>
        /// Holds tokens from the chosen section that start with '/' and are longer than three
        /// characters but were not already taken as requires.
        /// </summary>
        public List<string> Files { get; set; } = [];

        /// <summary>
        /// Example: name bash, version 5.2, release alt1 and architecture x86_64 give "Binary
        /// Package: bash-5.2-alt1.x86_64".
        /// </summary>
        public override string ToString()
        {
            return $"Binary Package: {Name}-{Version}-{Release}.{Architecture}";
        }
    }

    public class AltPackageParser
    {
        /// <summary>
        /// A missing temp file and any exception while reading or parsing both give an empty list.
        /// The whole file is copied into memory because ParsePackages needs one contiguous array
        /// for its index lookahead.
        /// </summary>
        public async Task<IEnumerable<AltPackageInfo>> ParsePkglistContentFromUrlAsync(string url, string compressedFileName)
        {
            var tempFile = await CommonFunc.DownloadAndDecompressToTempFileAsync(url, compressedFileName);
            if (File.Exists(tempFile))
            {
                try
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        using (FileStream fileStream = File.OpenRead(tempFile))
                        {
                            fileStream.CopyTo(memoryStream);
                            var fileBytes = memoryStream.ToArray();
                            return ParsePackages(fileBytes);
                        }
                    }
                }
                catch
                {
                }
            }

            return new List<AltPackageInfo>();
        }


        /// <summary>
        /// Scans byte by byte for the marker 0x01 0x43 0x00 and starts parsing just after it. The
        /// callee leaves entryPos at the next marker or at the end, so scanning resumes there
        /// without re-reading the record. Records whose first token is empty are dropped, and an
        /// empty array gives an empty list.
        /// </summary>
        public List<AltPackageInfo> ParsePackages(byte[] data)
        {
            var packages = new List<AltPackageInfo>();
            int pos = 0;

            // Кодировка для Windows-1251
            var encoding = Encoding.GetEncoding(1251);

            while (pos < data.Length - 3)
            {
                // Ищем \x01C\x00
                if (data[pos] == 0x01 && data[pos + 1] == 0x43 && data[pos + 2] == 0x00)
                {
                    int entryPos = pos + 3;

                    var package = ParseSinglePackageFlexible(data, ref entryPos, encoding);

                    if (!string.IsNullOrEmpty(package.Name))
                    {
                        packages.Add(package);
                    }

                    pos = entryPos;
                }
                else
                {
                    pos++;
                }
            }

            return packages;
        }

        /// <summary>
        /// Advances pos through one record. After the five positional tokens, every further token
        /// up to the next marker is collected together with the count of NUL bytes after it,
        /// because those NUL runs are what separate the record's sections.
        /// </summary>
        private AltPackageInfo ParseSinglePackageFlexible(byte[] data, ref int pos, Encoding encoding)
        {
            var pkg = new AltPackageInfo();
            
            pkg.Name = ReadToken(data, ref pos, encoding);
            pkg.Version = ReadToken(data, ref pos, encoding);
            pkg.Release = ReadToken(data, ref pos, encoding);
            
            pkg.Summary = ReadToken(data, ref pos, encoding);
            pkg.Description = ReadToken(data, ref pos, encoding);
            
            var allTokens = new List<TokenInfo>();
            
            while (pos < data.Length - 3)
            {
                // stop at next package marker
                if (data[pos] == 0x01 && data[pos + 1] == 0x43 && data[pos + 2] == 0x00)
                {
                    break;
                }

                // skip unreadable bytes
                while (pos < data.Length && !IsReadableByte(data[pos])) 
                {
                    pos++;
                }

                if (pos >= data.Length) break;

                // A token runs from the first readable byte to the next NUL; bytes inside it need
                // not be readable.
                int tokenStart = pos;
                while (pos < data.Length && data[pos] != 0) pos++;
                
                string token = encoding.GetString(data, tokenStart, pos - tokenStart).Trim();
                
                // Example: "glibc" followed by four NULs gives Text "glibc" with NullCount 4,
                // which the split below treats as a boundary.
                int nullCount = 0;
                while (pos < data.Length && data[pos] == 0) 
                {
                    nullCount++;
                    pos++;
                }

                if (!string.IsNullOrEmpty(token))
                {
                    allTokens.Add(new TokenInfo { Text = token, NullCount = nullCount });
                }
            }
            
            // Split into sections at runs of four or more nulls
            
            var sections = new List<List<TokenInfo>>();
            var currentSection = new List<TokenInfo>();
            
            // A token followed by four or more NULs closes the current section and is itself
            // discarded; empty sections are never added. Example: tokens a(1), b(4), c(1) give the
            // sections [a] and [c].
            foreach (var t in allTokens)
            {
                if (t.NullCount >= 4)
                {
                    if (currentSection.Count > 0)
                    {
                        sections.Add(currentSection);
                        currentSection = new List<TokenInfo>();
                    }
                }
                else
                {
                    currentSection.Add(t);
                }
            }
            if (currentSection.Count > 0) sections.Add(currentSection);
            
            // Select best section (Requires)
            var bestSection = new List<TokenInfo>();
            // Only a strictly larger count replaces the choice, so on a tie the earlier section
            // wins. If no section has a likely require, the best section stays empty, leaving
            // Architecture and SourceRpm null.
            int maxRequires = 0;
            
            foreach (var section in sections)
            {
                int sectionReqCount = 0;
                foreach (var t in section)
                {
                    if (IsLikelyRequire(t.Text)) sectionReqCount++;
                }
                
                if (sectionReqCount > maxRequires)
                {
                    maxRequires = sectionReqCount;
                    bestSection = section;
                }
            }
            
            // Process best section for Requires, Architecture, SourceRpm
            
            // Detect Architecture
            string[] knownArchitectures = ["x86_64", "noarch", "i586", "i686", "aarch64", "armh"];
            
            pkg.Architecture = bestSection.FirstOrDefault(t => knownArchitectures.Contains(t.Text))?.Text; 
            
            // Detect SourceRpm
            pkg.SourceRpm = bestSection.FirstOrDefault(t => t.Text.EndsWith(".src.rpm"))?.Text;

            foreach (var t in bestSection)
            {
                // Skipped so these tokens are not also counted as requires;
                // "foo-1.0-alt1.src.rpm", for example, contains a dash and would pass
                // IsLikelyRequire.
                if (t.Text == pkg.SourceRpm || t.Text == pkg.Architecture) continue;
                
                // Requires is tested first, so "/usr/share/doc/foo-1.0" (has a dash, no space,
                // under 60 characters) lands in Requires, not Files.
                if (IsLikelyRequire(t.Text))
                {
                    pkg.Requires.Add(t.Text);
                }
                else if (t.Text.StartsWith("/") && t.Text.Length > 3)
                {
                    pkg.Files.Add(t.Text);
                }
            }

            return pkg;
        }

        /// <summary>
        /// Rules are tried in order, and the first match returns true. Example: "libc.so.6" matches
        /// the ".so" rule, and "/usr/bin/python3" matches "/bin/" at 16 characters. The last
        /// dot-and-dash rule is reached only by tokens containing a space or starting with "set:",
        /// because other dashed tokens under 60 characters have already returned true.
        /// </summary>
        private static bool IsLikelyRequire(string token)
        {
            if (string.IsNullOrEmpty(token)) return false;
            
            // rpmlib feature
            if (token.StartsWith("rpmlib(") || token.StartsWith("config(")) return true;
            
            // Library dependency
            if (token.Contains(".so")) return true;
            
            // Binary dependency
            if (token == "/bin/sh" || token == "/bin/bash" || token == "/usr/bin/perl") return true;
            
            // Path dependency (must contain / and be "short" relative to typical file paths, e.g. /usr/bin/python3)
            // If path is long like /usr/lib/perl5/5.38/vendor_perl/..., it might be a file!
            // But requires like /sbin/service are typical.
            if (token.Contains("/bin/") && token.Length < 40) return true;

            // Package name dependency heuristic
            // Must contain dash, reasonable length, valid charset
            if (token.Contains('-') && !token.Contains(' ') && token.Length < 60 && !token.StartsWith("set:")) 
            {
                return true;
            }
            
            // Common library pattern
            if (token.Count(c => c == '.') >= 1 && token.Contains('-') && token.Length < 30) return true;

            return false;
        }

        /// <summary>
        /// Skips unreadable bytes, reads up to the next NUL and trims, then consumes the whole NUL
        /// run so pos lands on the next token. Example: "abc\0\0def" returns "abc" with pos on 'd'.
        /// Returns "" when only unreadable bytes remain.
        /// </summary>
        private string ReadToken(byte[] data, ref int pos, Encoding encoding)
        {
            while (pos < data.Length && !IsReadableByte(data[pos])) 
                pos++;
            
            if (pos >= data.Length) return "";
            
            int start = pos;
            while (pos < data.Length && data[pos] != 0) 
                pos++;
                
            string result = encoding.GetString(data, start, pos - start).Trim();
            
            while (pos < data.Length && data[pos] == 0) 
                pos++;
                
            return result;
        }

        /// <summary>
        /// Accepts printable ASCII and 0xC0–0xFF, which in code page 1251 are the Cyrillic letters.
        /// Control bytes and 0x80–0xBF are skipped as noise before a token starts.
        /// </summary>
        private bool IsReadableByte(byte b)
        {
            return (b >= 32 && b <= 126) || (b >= 0xC0 && b <= 0xFF);
        }
        
        public class TokenInfo
        {
            public string Text { get; set; }
            public int NullCount { get; set; }
        }
    }
}
