using System;
using System.IO;
using NUnit.Framework;

namespace Sage.Data.Pervasive.Transactional
{
    /// <summary>
    /// Points TS_SANDBOX at the copy of sample/ in the output folder and makes the company folders
    /// that Test_AccountingDataConnection names, each one folder name in the working folder here.
    /// </summary>
    [SetUpFixture]
    public class SampleSetUp
    {
        [OneTimeSetUp] public void SetUp ()
        {
            Environment.SetEnvironmentVariable ("TS_SANDBOX", AppContext.BaseDirectory);

            foreach (String name in new String [] {
                "d:\\databases\\construction sample data", "d:\\databases\\electrical contractor sample data",
                "d:\\databases\\home builder sample data", "d:\\databases\\pm sample data" })
            {
                Directory.CreateDirectory (name);
            }
        }
    }
}
