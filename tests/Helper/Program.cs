using System;
using System.Threading;
using CS;

// A small program that the tests start as a second process: "wait" just runs for a while,
// "alreadyrun2" prints PX_Cpt_Prc.AlreadyRun2(), "deleteself" calls PX_Cpt_Prc.DeleteSelf().
class Helper {
    static void Main(string[] args) {
        if (args[0] == "alreadyrun2")
            Console.WriteLine(PX_Cpt_Prc.AlreadyRun2());
        else if (args[0] == "deleteself")
            PX_Cpt_Prc.DeleteSelf();
        else
            Thread.Sleep(30000);
    }
}
