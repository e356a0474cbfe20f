using System.Collections.Generic;

namespace RUNEDITS_NET
{
    public class Metafile
    {
        public string filePath;
        public int id;                                                                                      //the engine's id for this metafile, from EEx_Init
        public List<RecordLayout> recordLayouts;
        public Dictionary<string, EditSet> editSets;

        //constructor
        public Metafile()
        {
            filePath = "";
            // Minus one means the engine has not given an id yet.
            id = -1;
            recordLayouts = new List<RecordLayout>();
            editSets = new Dictionary<string, EditSet>();
        }

        //function in case a set needs to find its unique edits
        public void GetUniqueEdits(List<string> selectedEditSetNames, ref List<string> uniqueEditNames)
        {
            // The caller's list is emptied first, so its old contents never mix into the result.
            uniqueEditNames.Clear();

            EditSet set;
            foreach(string selectedEditSetName in selectedEditSetNames)
            {
                if(editSets.TryGetValue(selectedEditSetName, out set))
                {
                    foreach(Edit edit in set.edits)
                    {
                        // Contains is a linear scan, so this grows with the square of the number
                        // of distinct checks.
                        if(!uniqueEditNames.Contains(edit.name))
                            { uniqueEditNames.Add(edit.name); }
                    }
                }
            }
        }
    
        //count how many records, editsets there are
        public int numRecordLayouts() { return recordLayouts.Count; }
        public int numEditSets() { return editSets.Count; }
    }
}
