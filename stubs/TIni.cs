// Stand-in for the maker's ini-file class TIni, which is not available: only what BglFiles.getBglDirs
// calls. The parsing is handed to the NuGet package ini-parser-netstandard; sections and keys are
// matched without regard to case, as Flight Simulator reads scenery.cfg.
using System;
using System.Collections.Generic;
using IniParser;
using IniParser.Model;

namespace sz.BglAnalyserJF {
    class TIni {

        private IniData _data;

        public TIni(String fileName) {
            FileIniDataParser parser = new FileIniDataParser();
            parser.Parser.Configuration.CaseInsensitive = true;
            _data = parser.ReadFile(fileName);
        }

        //size of the read buffer of the maker's class; the parser needs none
        public int BufferLen { get; set; }

        public void ReadSections(ref Array sections) {
            List<String> names = new List<string>();
            foreach (SectionData section in _data.Sections) {
                names.Add(section.SectionName);
            }
            sections = names.ToArray();
        }

        public String ReadString(String section, String key, String defaultValue) {
            return _data[section][key] ?? defaultValue;
        }

        public String ReadString(String section, String key) {
            return ReadString(section, key, "");
        }

        public int ReadInteger(String section, String key, int defaultValue) {
            int value;
            return int.TryParse(ReadString(section, key), out value) ? value : defaultValue;
        }
    }
}
