/*
 * Builds in code the hierarchy that the scripts expect, before the first frame. Get keeps one
 * object per name, so a name used in Layout, as a serialized field or in an Attach call always
 * means the same object; only the per-field Text children of the two sheets are made apart from
 * it. Attach then adds each script and fills its private [SerializeField] fields by reflection,
 * creating the matching object and component on demand. The last steps disable three canvases and
 * fill three dropdowns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene that Unity would load (its scene files are not written): one object
/// per serialized field, named as the field, with the component of the field's type.
/// </summary>
public static class Scene
{
    // A parent, then its children; a child marked '-' starts inactive.
    private static readonly string[] Layout =
    {
        "main allDataHere Menu topBtn -schoolMenu -avsMenu -eleveMenu -panelQuit -eventPanel -ficheEtu scrollForStudents positionLigne go head info",
        "topBtn totalStudent totalEcole totalAvs",
        "schoolMenu -creeEcoles -gereeEcole",
        "creeEcoles nomEcole villeE validation3",
        "gereeEcole ecoleIndice ecoleModifIF ecoleModifTXT ecoleModifDD",
        "avsMenu -creeAvs -gereeAvs",
        "creeAvs nomA prenomA dateFin validation2",
        "gereeAvs avsIndice avsNomIF avsPrenomIF avsDateFIF",
        "eleveMenu -creeStudent -gereStudent",
        "creeStudent nom prenom dateN notification classe trouble allAvs allEcole validation",
        "gereStudent -filtre studentData",
        "filtre nameFiltre prenomFiltre dateNFiltre classeFiltre troubleFiltre avsFiltre ecoleFiltre notificationFiltre",
        "scrollForStudents ContentE",
        "ContentE ligne",
    };

    // dataManager's student form reads the very dropdowns that gestion fills.
    private static readonly Dictionary<string, string> SameAs = new Dictionary<string, string> { ["avs"] = "allAvs", ["ecole"] = "allEcole" };

    private static readonly string[] Fields = { "nom", "prenom", "classe", "dateN", "trouble", "avs", "ecole", "notification" };

    public static void Build()
    {
        // Clearing drops the old roots, coroutines and time, so building again, as the tests do,
        // starts from an empty scene.
        Engine.Clear();
        var named = new Dictionary<string, GameObject>();
        GameObject Get(string name) => named.TryGetValue(name, out GameObject g) ? g : named[name] = new GameObject(name);

        foreach (string[] line in Layout.Select(l => l.Split(' ')))
        {
            foreach (string child in line.Skip(1))
            {
                // The '-' only marks the child inactive: "-schoolMenu" becomes schoolMenu,
                // inactive under main.
                GameObject g = Get(child.TrimStart('-'));
                g.transform.parent = Get(line[0]).transform;
                g.SetActive(child[0] != '-');
            }
        }
        // The row template: the eight fields of a record, then its button.
        foreach (GameObject sheet in new[] { Get("ligne"), Get("ficheEtu") })
        {
            foreach (string field in Fields)
            {
                // These are made outside Get, so a field named nom still resolves to the
                // creeStudent input and not to these labels.
                new GameObject(field).AddComponent<Text>().transform.parent = sheet.transform;
            }
        }
        Get("Button").transform.parent = Get("ligne").transform;
        Get("Button").AddComponent<Button>();

        void Attach(string holder, Type type)
        {
            Component script = Get(holder).AddComponent(type);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField))))
            {
                GameObject g = Get(SameAs.GetValueOrDefault(f.Name, f.Name));
                // A GameObject field receives the object itself; any other type reuses the
                // object's component of that type or adds one, so a Dropdown field named classe
                // makes classe a Dropdown.
                f.SetValue(script, f.FieldType == typeof(GameObject) ? g : g.GetComponent(f.FieldType) ?? g.AddComponent(f.FieldType));
            }
        }
        foreach (Type type in new[] { typeof(gestion), typeof(dataManager), typeof(uiGestion), typeof(retour) })
        {
            Attach("allDataHere", type);
        }
        // ficheEtudiant sits on the template row's button, so copies of that row carry it too.
        Attach("Button", typeof(ficheEtudiant));
        Attach("ficheEtu", typeof(StudentSheet));
        Attach("dateN", typeof(date));
        Attach("dateFin", typeof(date));
        Attach("Menu", typeof(Animator));
        foreach (string canvas in new[] { "studentF", "avsF", "ecoleF" })
        {
            Get(canvas).GetComponent<Canvas>().enabled = false;
        }

        void Options(string dropdown, params string[] texts) =>
            Get(dropdown).GetComponent<Dropdown>().options.AddRange(texts.Select(t => new Dropdown.OptionData { text = t }));
        // Option i is the i-th name that the enum declares, so picking classe 1 selects its second
        // class.
        Options("classe", Enum.GetNames(typeof(student.classes)));
        Options("trouble", Enum.GetNames(typeof(student.troubles)));
        Options("villeE", "Paris", "Lyon", "Marseille", "Toulouse");
    }
}
