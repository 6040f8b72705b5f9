/*
 * Drives the scripts end to end through Program.Run, the console host's own command path, and
 * checks the scene, the data files and the printed output. Each test instance copies the
 * StreamingAssets files into a new temporary folder, points Application.streamingAssetsPath there,
 * captures standard output and builds the scene with its first frame; Dispose restores the console
 * and deletes the folder. Helpers find objects by name whether they are active or not, and read
 * values back from Text and InputField components.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's scene is shared state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the scripts as a user would, through the host's scene and commands, on a fresh copy of
/// the shipped data files.
/// </summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// One record as data.txt holds it: nom, prenom, classe, dateN, trouble, avs, ecole and
    /// notification, joined by %% and closed by !!; records follow one another with nothing between
    /// them.
    /// </summary>
    private const string Martin = "Martin%%Paul%%CE1%%01/02/2015%%TA%%Dupont%%Jean Jaures%%MDPH!!";
    private const string Durand = "Durand%%Lea%%CM1%%03/04/2014%%TC%%Pas d`avs%%Pas d`affectation%%PPS!!";
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    public JobTests()
    {
        // The path is static, so each test points it at its own new folder before the scene is
        // built.
        Application.streamingAssetsPath = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets")))
        {
            File.Copy(file, Path.Combine(Application.streamingAssetsPath, Path.GetFileName(file)));
        }
        // This is set before Start, so output from the first frame goes to the buffer rather than
        // to the real console.
        Console.SetOut(output);
        Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(Application.streamingAssetsPath, true);
    }

    /// <summary>As the host starts: the scene, then its first frame.</summary>
    private static void Start()
    {
        Scene.Build();
        Engine.Frame();
    }

    private string Do(params string[] lines)
    {
        // The buffer is emptied first, so the result holds only what these commands printed,
        // exceptions included.
        output.GetStringBuilder().Clear();
        foreach (string line in lines)
        {
            Program.Run(line);
        }
        return output.ToString();
    }

    private static string Read(string file) => File.ReadAllText(Path.Combine(Application.streamingAssetsPath, file));

    private static void Write(string file, string text) => File.WriteAllText(Path.Combine(Application.streamingAssetsPath, file), text);

    /// <summary>
    /// Unlike Program's lookup, this sees inactive objects, so hidden panels can be checked; where
    /// several objects share a name, it takes the first in depth-first order.
    /// </summary>
    private static GameObject Obj(string name) => Engine.Objects(false).First(g => g.name == name);

    private static Text Label(string name) => Obj(name).GetComponent<Text>();

    private static string Input(string name) => Obj(name).GetComponent<InputField>().text;

    private static string School() => $"{Label("ecoleIndice").text} {Input("ecoleModifIF")} {Label("ecoleModifTXT").text}";

    private static string Avs() => $"{Label("avsIndice").text} {Input("avsNomIF")} {Input("avsPrenomIF")} {Input("avsDateFIF")}";

    /// <summary>
    /// FindGameObjectsWithTag walks only the active hierarchy, so rows that are hidden are not
    /// counted.
    /// </summary>
    private static int Rows() => GameObject.FindGameObjectsWithTag("studentTab").Length;

    [Theory]
    [InlineData("goToSchool", "schoolMenu", "topBtn avsMenu eleveMenu")]
    [InlineData("goToEleves", "eleveMenu", "topBtn schoolMenu avsMenu")]
    [InlineData("goToAvs", "avsMenu", "topBtn schoolMenu eleveMenu")]
    [InlineData("goToHome", "topBtn", "schoolMenu avsMenu eleveMenu")]
    [InlineData("creationEcole", "creeEcoles", "gereeEcole")]
    [InlineData("gererEcoles", "gereeEcole", "creeEcoles")]
    [InlineData("creationAvs", "creeAvs", "gereeAvs")]
    [InlineData("gererAvs", "gereeAvs", "creeAvs")]
    [InlineData("creeEleve", "creeStudent", "gereStudent")]
    [InlineData("gererEleve", "gereStudent", "creeStudent")]
    [InlineData("openPanel", "panelQuit", "")]
    [InlineData("closePanel", "", "panelQuit")]
    [InlineData("openFiltre", "filtre", "")]
    [InlineData("closeFiltre", "", "filtre")]
    [InlineData("openEvent", "eventPanel", "")]
    [InlineData("closeEvent", "", "eventPanel")]
    [InlineData("closeFicheEtu", "", "ficheEtu")]
    public void EachMenuShowsItsPanelAndHidesTheOthers(string method, string shown, string hidden)
    {
        string[] show = shown.Split(' ', StringSplitOptions.RemoveEmptyEntries), hide = hidden.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each panel starts in the opposite state, so the assertions below prove that the method
        // changed it.
        Array.ForEach(show, n => Obj(n).SetActive(false));
        Array.ForEach(hide, n => Obj(n).SetActive(true));

        // Engine.Run prints any exception, so its absence from the output means the click ran
        // through.
        Assert.DoesNotContain("Exception", Do("click uiGestion." + method));
        Assert.All(show, n => Assert.True(Obj(n).activeSelf, n));
        Assert.All(hide, n => Assert.False(Obj(n).activeSelf, n));
    }

    [Fact]
    public void MenuButtonSwapsTheAnimatorAndLeaveEndsTheProgram()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Do("click uiGestion.gestionMenu", "click uiGestion.leaveApp");
        // The static event is put back as it was, so later tests don't set this local.
        Application.quitting -= onQuit;

        Assert.Contains("swap", Obj("Menu").GetComponent<Animator>().triggers);
        Assert.True(quit);
    }

    [Fact]
    public void CanvasButtonsSwitchTheForms()
    {
        string Enabled() => string.Join(" ", new[] { "main", "studentF", "avsF", "ecoleF" }.Where(n => Obj(n).GetComponent<Canvas>().enabled));

        Do("click retour.goToStudentf");
        Assert.Equal("studentF", Enabled());
        Do("click retour.backToMain", "click retour.goToAvsF");
        Assert.Equal("avsF", Enabled());
        Do("click retour.goToEcoleF");
        // From avsF, goToEcoleF is expected to leave avsF enabled alongside ecoleF.
        Assert.Equal("avsF ecoleF", Enabled());
        Do("click retour.backToMain");
        Assert.Equal("main", Enabled());
    }

    [Fact]
    public void SavingASchoolWritesItRefillsTheDropdownAndClearsTheMessage()
    {
        // pick villeE 1 selects Lyon, the second of the cities that Scene.Build puts in that
        // dropdown.
        Do("click uiGestion.goToSchool", "click uiGestion.creationEcole", "type nomEcole Jean Jaures", "pick villeE 1", "click dataManager.saveEcole");

        Assert.Equal("Jean Jaures%%Lyon!!", Read("ecole.txt"));
        Assert.Equal("Jean Jaures", Obj("allEcole").GetComponent<Dropdown>().options[1].text);
        Assert.Equal("Enregistrement Reussie", Label("validation3").text);
        Assert.Equal(Color.green, Label("validation3").color);
        // Each wait also gets the frame after its command; the message must still show after wait
        // 1.5 and be gone after a further wait 0.1, which brackets its clearing delay.
        Do("wait 1.5");
        Assert.NotEmpty(Label("validation3").text);
        Do("wait 0.1");
        Assert.Empty(Label("validation3").text);
    }

    [Fact]
    public void SavingAnAvsWritesItAndRefillsTheDropdown()
    {
        Do("click uiGestion.goToAvs", "click uiGestion.creationAvs", "type nomA Dupont", "type prenomA Jean", "type dateFin 30/06/2027", "click dataManager.saveAvs");

        Assert.Equal("Dupont%%Jean%%30/06/2027!!", Read("avs.txt"));
        Assert.Equal("Dupont", Obj("allAvs").GetComponent<Dropdown>().options[1].text);
        Assert.Equal("Enregistrement Reussie", Label("validation2").text);
    }

    [Fact]
    public void SavingAStudentWritesTheEightFieldsAndClearsTheForm()
    {
        Write("avs.txt", "Dupont%%Jean%%30/06/2027!!");
        Write("ecole.txt", "Jean Jaures%%Lyon!!");
        // The scene is rebuilt after the files change, so the new scene's first frame runs against
        // these files.
        Start();
        Do("click uiGestion.goToEleves", "click uiGestion.creeEleve", "type nom Martin", "type prenom Paul", "type dateN 01/02/2015", "type notification MDPH",
            "pick classe 1", "pick trouble 2", "pick allAvs 1", "pick allEcole 1", "click dataManager.saveStudent");

        // The options follow enum declaration order, so classe 1 is stored as CE2 and trouble 2 as
        // TFC.
        Assert.Equal("Martin%%Paul%%CE2%%01/02/2015%%TFC%%Dupont%%Jean Jaures%%MDPH!!", Read("data.txt"));
        Assert.Equal("Enregistrement Reussie", Label("validation").text);
        string form = Do("show creeStudent");
        // Two spaces mark a child of creeStudent in show's output, and [] marks an empty input.
        Assert.Contains("  nom []", form);
        // The dropdowns are expected back at their first option.
        Assert.Contains("classe <CE1>", form);
        Assert.Contains("allAvs <Pas d`avs>", form);
    }

    [Fact]
    public void BrowsingSchoolsShowsEachAndDeletesTheShownOne()
    {
        Write("ecole.txt", "Jean Jaures%%Lyon!!Pasteur%%Paris!!");
        Do("click uiGestion.goToSchool", "click uiGestion.gererEcoles");
        // The index shows one-based against the count.
        Assert.Equal("1/2 Jean Jaures Lyon", School());

        Do("click gestion.nextEcole");
        Assert.Equal("2/2 Pasteur Paris", School());

        Do("click gestion.supprEcole");
        Assert.Equal("Jean Jaures%%Lyon!!", Read("ecole.txt"));
        Assert.Equal("1/1 Jean Jaures Lyon", School());
    }

    [Fact]
    public void BrowsingAvsShowsEachAndDeletesTheShownOne()
    {
        Write("avs.txt", "Dupont%%Jean%%30/06/2027!!Petit%%Anne%%31/08/2026!!");
        Do("click uiGestion.goToAvs", "click uiGestion.gererAvs");
        Assert.Equal("1/2 Dupont Jean 30/06/2027", Avs());

        Do("click gestion.nextAvs");
        Assert.Equal("2/2 Petit Anne 31/08/2026", Avs());

        Do("click gestion.supprAvs");
        Assert.Equal("Dupont%%Jean%%30/06/2027!!", Read("avs.txt"));
        Assert.Equal("1/1 Dupont Jean 30/06/2027", Avs());
    }

    [Fact]
    public void TotalsFollowTheFiles()
    {
        Write("data.txt", Martin + Durand);
        Write("ecole.txt", "Jean Jaures%%Lyon!!");
        // wait 0.02 runs one frame, and the command adds another, so per-frame code sees the files
        // written after the scene was built.
        Do("wait 0.02");

        Assert.Equal("Total élèves: \n2", Label("totalStudent").text);
        Assert.Equal("Total école : \n1", Label("totalEcole").text);
        Assert.Equal("Total AVS : \n0", Label("totalAvs").text);
    }

    [Fact]
    public void TheListShowsEachRecordAndTheFiltersKeepTheMatchingOnes()
    {
        Write("data.txt", Martin + Durand);
        Do("click uiGestion.goToEleves", "click uiGestion.gererEleve");
        // Rows appear only after later frames: none right after opening, both after wait 0.2.
        Assert.Equal(0, Rows());
        Do("wait 0.2");
        Assert.Equal(2, Rows());
        Assert.Contains("nom \"Durand\"", Do("show ContentE"));

        Do("click uiGestion.openFiltre", "type nameFiltre ^Du", "click gestion.setStudentText");
        Assert.Equal(1, Rows());
        Assert.Contains("notification \"PPS\"", Do("show ContentE"));
        Assert.False(Obj("filtre").activeSelf);

        // type with no text clears the filter; going home is expected to bring both rows back.
        Do("click uiGestion.openFiltre", "type nameFiltre", "click uiGestion.goToHome");
        Assert.Equal(2, Rows());
    }

    [Fact]
    public void ARowOpensItsSheetAndDeleteRemovesThatStudent()
    {
        Write("data.txt", Martin + Durand);
        // Index 1 skips the first active object named Button in depth-first order; Paul's sheet
        // shows the first record.
        Do("click uiGestion.goToEleves", "click uiGestion.gererEleve", "wait 0.2", "press Button 1");
        Assert.Contains("prenom \"Paul\"", Do("show ficheEtu"));

        Do("click StudentSheet.supprEleve");
        Assert.Equal(Durand, Read("data.txt"));
        Assert.False(Obj("ficheEtu").activeSelf);
        Assert.Equal(1, Rows());
    }

    [Fact]
    public void TypingTwoDigitsInADateAddsTheSlash()
    {
        Do("click uiGestion.goToEleves", "click uiGestion.creeEleve", "type dateN 12");

        // The slash is expected as soon as the frame that follows the typing command has run.
        Assert.Equal("12/", Input("dateN"));
    }

    [Fact]
    public void ARowShownUnderAFilterOpensAndDeletesItsOwnRecord()
    {
        Write("data.txt", Martin + Durand);
        // Under the filter the pressed row holds Durand, so the sheet and the delete must follow
        // the row's own record, not its place in the file.
        Do("click uiGestion.goToEleves", "click uiGestion.gererEleve", "wait 0.2", "click uiGestion.openFiltre", "type nameFiltre Dur", "click gestion.setStudentText", "press Button 1");
        Assert.Contains("nom \"Durand\"", Do("show ficheEtu"));

        Do("click StudentSheet.supprEleve");
        Assert.Equal(Martin, Read("data.txt"));
    }

    [Fact]
    public void EachFormWithAnEmptyFieldSaysSoInRedAndWritesNothing()
    {
        Do("click uiGestion.goToSchool", "click uiGestion.creationEcole", "click dataManager.saveEcole",
            "click uiGestion.goToAvs", "click uiGestion.creationAvs", "type nomA Dupont", "type dateFin 30/06/2027", "click dataManager.saveAvs",
            "click uiGestion.goToEleves", "click uiGestion.creeEleve", "type nom Martin", "type prenom Paul", "type dateN 01/02/2015", "click dataManager.saveStudent");

        // Text and colour are compared as one pair per label.
        Assert.All(new[] { "validation", "validation2", "validation3" }, v => Assert.Equal(("Champ(s) vide(s)", Color.red), (Label(v).text, Label(v).color)));
        // Nothing may be written, which also requires the copied files to start empty.
        Assert.All(new[] { "data.txt", "avs.txt", "ecole.txt" }, f => Assert.Empty(Read(f)));
    }

    [Fact]
    public void DeletingTheLastSchoolAndAvsShowsTheEmptyPagesAndNextStaysThere()
    {
        Write("ecole.txt", "Jean Jaures%%Lyon!!");
        Write("avs.txt", "Dupont%%Jean%%30/06/2027!!");
        string shown = Do("click uiGestion.goToSchool", "click uiGestion.gererEcoles", "click gestion.supprEcole", "click gestion.nextEcole",
            "click uiGestion.goToAvs", "click uiGestion.gererAvs", "click gestion.supprAvs", "click gestion.nextAvs");

        Assert.DoesNotContain("Exception", shown);
        // The emptied pages are expected to show these placeholders, and next on an empty list
        // must not throw.
        Assert.Equal("0/0 Pas D'école", School());
        Assert.EndsWith("Vide Vide Vide", Avs());
        Assert.Empty(Read("ecole.txt") + Read("avs.txt"));
    }

    [Fact]
    public void LastStopsAtTheFirstAndNextWrapsAfterTheLast()
    {
        Write("ecole.txt", "A%%Paris!!B%%Lyon!!C%%Paris!!");
        Write("avs.txt", "A%%a%%1!!B%%b%%2!!");
        Do("click uiGestion.goToSchool", "click uiGestion.gererEcoles", "click gestion.lastEcole");
        // lastEcole on the first school stays on it rather than wrapping.
        Assert.Equal("1/3 A Paris", School());
        Do("click gestion.nextEcole", "click gestion.nextEcole");
        Assert.Equal("3/3 C Paris", School());
        Do("click gestion.nextEcole");
        // Next after the third school wraps back to the first.
        Assert.Equal("1/3 A Paris", School());

        Do("click uiGestion.goToAvs", "click uiGestion.gererAvs", "click gestion.lastAvs");
        Assert.Equal("1/2 A a 1", Avs());
        Do("click gestion.nextAvs", "click gestion.nextAvs");
        // With two AVS, two nexts go 1, 2 and back to 1.
        Assert.Equal("1/2 A a 1", Avs());
    }
}
