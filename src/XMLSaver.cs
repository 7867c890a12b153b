/*
 * Writes a construction's name and text lines to one XML file at a fixed relative path and reads
 * them back. Save builds an Information root holding a Name element and one Cunstruction element
 * per line, each tagged with its index in a line attribute. Open reads that file into a 15-slot
 * array and hands the name and array to Editor.instance.GetOpenConstruction.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class XMLSaver : MonoBehaviour
{
	
	
	void Start ()
    {
		
	}
	
	
	void Update ()
    {
		
	}

    public void Save (string newName, string[] lines) {

        XmlDocument doc = new XmlDocument();

        XmlNode information = doc.CreateElement("Information");
        doc.AppendChild(information);


        XmlNode node = doc.CreateElement("Name");
        node.InnerText = newName;
        information.AppendChild(node);
         
        for (int i = 0; i < lines.Length; i++) {
            node = doc.CreateElement("Cunstruction");

            XmlAttribute lineAttr = doc.CreateAttribute("line");
            lineAttr.Value = i.ToString();

            node.Attributes.Append(lineAttr);
            node.InnerText = lines[i];
            information.AppendChild(node);
        }

        // The path is relative to the working directory, and each save replaces the previous file.
        doc.Save("SpaceEngineer_Data/Saves/Save.xml");
     
    }

    public void Open() {
        string newName = string.Empty;
        // Only the first 15 slots are filled; a line index of 15 or above is never read, and slots
        // with no matching element stay null.
        string[] curentConstruction = new string[15];

        // Without a save file nothing happens, and the editor is not called.
        if (File.Exists("SpaceEngineer_Data/Saves/Save.xml")) {
            

            using XmlTextReader reader = new XmlTextReader("SpaceEngineer_Data/Saves/Save.xml");
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            reader.XmlResolver = null;

            while (reader.Read()) {

                if (reader.IsStartElement("Name")) {
                    if (!reader.IsEmptyElement) {
                        newName = reader.ReadString();
                    }
                }

                // Each element's text goes into the slot whose index equals its line attribute, so
                // file order does not decide placement.
                for (int i = 0; i < curentConstruction.Length; i++) {

                    if(reader.IsStartElement("Cunstruction")) {
        
                        if (reader.GetAttribute("line") == i.ToString()) {
                            curentConstruction[i] = reader.ReadString();
                        }
                    }
                }
            }
            reader.Close();
            // Called only after the whole file has been read. The name stays empty if the Name
            // element is missing or empty.
            Editor.instance.GetOpenConstruction(newName, curentConstruction);
        }
    }
}
