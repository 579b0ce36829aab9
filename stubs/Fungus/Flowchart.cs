// Stand-in for the Fungus flowchart: blocks are found by name and run (logged), and variables are
// stored. No blocks are authored here: they live in the editor's scenes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour
    {
        Dictionary<string, bool> booleanVariables = new Dictionary<string, bool>();

        public Block FindBlock(string blockName) => gameObject.components.OfType<Block>().FirstOrDefault(block => block.blockName == blockName);

        public bool ExecuteBlock(string blockName)
        {
            Debug.Log("Executing block " + blockName);
            return FindBlock(blockName) != null;
        }

        public void SetBooleanVariable(string key, bool value) => booleanVariables[key] = value;
    }

    public class Block : MonoBehaviour
    {
        public string blockName;
    }

    public class ExecuteHandler : MonoBehaviour { }
}
