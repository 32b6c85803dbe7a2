/*
 * One string field whose value is "tempFPP." plus its own name.
 */
namespace UserInterface.Assets
{
    public class tempFPP
    {

        public static string tutorial_snapshopt_dragon_sanctuary = "tempFPP.tutorial_snapshopt_dragon_sanctuary";
    }
}
