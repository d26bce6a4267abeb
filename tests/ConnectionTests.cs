/*
 * Provides NUnit fixtures for connections and cursors. Two abstract bases hold the shared tests.
 * ConnectionValidation drives an IDataConnection through open, close and attribute checks, taking
 * attribute sets one at a time from the subclass's SetValidConnectAttributes or
 * SetInvalidConnectAttributes until they return false. CursorValidationLevelOne walks any
 * IDataCursor forward and backward and checks field access by number and by name. Concrete
 * fixtures assign ConnectionUnderTest before every test in SetUp, or CursorUnderTest once per
 * fixture in FixtureSetup, and release it in the matching teardown; NullConnection serves as the
 * parent connection for cursors built directly with their constructors.
 */
using System;
using System.Collections;
using Sage.Data.Pervasive.Internal;
using Sage.Data;

using NUnit.Framework;

namespace Sage.Data.Pervasive.Transactional
{
    #region Validation base tests
    /// <summary>
    /// Base fixture for connection tests; it holds no test data itself. Each subclass assigns
    /// ConnectionUnderTest before a test runs and supplies the two attribute iterators, and the
    /// tests read _con directly, so it must be non-null when they start.
    /// </summary>
    public abstract class ConnectionValidation
    {
        #region Connection Attributes helper struct
        /// <summary>
        /// One set of connection attributes applied together: a database qualifier, a user id and a
        /// password, copied onto the connection in that order by the subclasses' iterators.
        /// </summary>
        protected struct ConnectionAttributes
        {
            #region Private data
            /// <summary>
            /// Value assigned to IDataConnection.DatabaseQualifier.
            /// </summary>
            public String DBQ;
            /// <summary>
            /// Value assigned to IDataConnection.UserID.
            /// </summary>
            public String UID;
            /// <summary>
            /// Value assigned to IDataConnection.Password.
            /// </summary>
            public String PWD;
            #endregion

            #region Constructors
            public ConnectionAttributes (String dbq, String uid, String pwd)
            {
                DBQ = dbq;
                UID = uid;
                PWD = pwd;
            }
            #endregion
        }
        #endregion
        
        #region Private data
        /// <summary>
        /// The connection every test in this base works on; it is set only through
        /// ConnectionUnderTest.
        /// </summary>
        private IDataConnection _con;
        #endregion

        #region Protected properties
        /// <summary>
        /// Applies the next valid attribute set to ConnectionUnderTest and returns true, or returns
        /// false once the sets run out. Tests loop while it returns true, so an implementation must
        /// eventually return false, and it has to rewind so that a later loop in the same test, as
        /// in StressOpen, starts over.
        /// </summary>
        protected abstract Boolean SetValidConnectAttributes ();
        /// <summary>
        /// Same contract as SetValidConnectAttributes, for sets that Open is expected to reject.
        /// </summary>
        protected abstract Boolean SetInvalidConnectAttributes ();
        #endregion

        #region Constructors
        public ConnectionValidation ()
        {
            // The connection starts null; a subclass SetUp fills it before each test.
            _con = null;
        }
        #endregion

        #region NUnit test methods
        /// <summary>
        /// Expects a freshly created, unopened connection: checks the Closed state, then checks
        /// that each attribute setter stores its value and the getter returns it unchanged while
        /// closed.
        /// </summary>
        [Test] public void ConnectAttributesClosed ()
        {
            Assert.AreEqual (ConnectState.Closed, _con.State);

            // Note we are closed, so we should be able to set anything we want. 
            _con.DatabaseQualifier = "Test Qualifier";
            Assert.AreEqual ("Test Qualifier", _con.DatabaseQualifier);
            _con.UserID = "Test User";
            Assert.AreEqual ("Test User", _con.UserID);
            _con.Password = "Test Password";
            Assert.AreEqual ("Test Password", _con.Password);
        }

        /// <summary>
        /// For each valid set, opens the connection and tries to blank each attribute. An
        /// InvalidOperationException from any setter is accepted and any other exception type fails
        /// the test; no value is asserted, so the test only checks that changing attributes on an
        /// open connection either succeeds or raises that exception.
        /// </summary>
        [Test] public void ConnectAttributesOpen ()
        {
            while (SetValidConnectAttributes ())
            {
                try
                {
                    // We're cheating here because we expect some of the 
                    // connection attributes to fail when we open the connection. 
                    // Connection is open, so we shouldn't be able to change these items. 
                    try
                    {
                        // Open shares this try block with the qualifier change, so an
                        // InvalidOperationException raised here also skips that assignment.
                        _con.Open ();
                        _con.DatabaseQualifier = String.Empty;
                    }
                    catch (InvalidOperationException)
                    {
                    }

                    try
                    {
                        _con.UserID = String.Empty;
                    }
                    catch (InvalidOperationException)
                    {
                    }

                    try 
                    {
                        _con.Password = String.Empty;
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                finally
                {
                    // Closing in finally returns the connection to the closed state before the
                    // next set is applied, so every iteration starts from the same state.
                    _con.Close ();
                }
            }
        }

        /// <summary>
        /// For each invalid set, Open must throw; reaching Assert.Fail means it did not.
        /// </summary>
        [Test] public void OpenInvalid ()
        {
            while (SetInvalidConnectAttributes ())
            {
                try
                {
                    _con.Open ();
                    Assert.Fail ("Expected invalid connection attributes to be set and IDataConnection.Open to fail.");
                }
                catch (AssertionException)
                {
                    // Assert.Fail signals through AssertionException, which derives from
                    // Exception; rethrowing it here keeps the catch-all below from swallowing the
                    // failure.
                    throw;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Close runs whether or not Open threw, so the next invalid set is applied to
                    // a closed connection.
                    _con.Close ();
                }
            }
        }
        
        /// <summary>
        /// Each valid set must open to ConnectState.Open and return to ConnectState.Closed after
        /// Close.
        /// </summary>
        [Test] public void OpenValid ()
        {
            while (SetValidConnectAttributes ())
            {
                _con.Open ();
                Assert.AreEqual (ConnectState.Open, _con.State);
                _con.Close ();
                Assert.AreEqual (ConnectState.Closed, _con.State);
            }
        }

        /// <summary>
        /// Runs OpenValid 40 times and relies on the iterator rewinding to index 0 each time it
        /// returns false. With the four accounting sets that is 40 × 4 = 160 open and close cycles;
        /// with the single system set it is 40.
        /// </summary>
        [Test] public void StressOpen ()
        {
            for (Int32 i = 0; i < 40; ++i)
                OpenValid ();
        }
        #endregion

        #region Public interface
        /// <summary>
        /// Set by subclass SetUp before each test and cleared in TearDown; the base tests and the
        /// iterators both go through it.
        /// </summary>
        public IDataConnection ConnectionUnderTest
        {
            get
            {
                return _con;
            }
            set
            {
                _con = value;
            }
        }
        #endregion
    }
    #endregion

    #region Test classes
    #region Accounting Data connections
    /// <summary>
    /// Connection tests against the "Accounting Data" connection type, with four valid database
    /// folders and one unknown qualifier that must fail to open.
    /// </summary>
    [TestFixture]
    public class Test_AccountingDataConnection
         : ConnectionValidation
    {
        #region ConnectionValidation abstract methods
        /// <summary>
        /// Valid attribute sets, tried in array order; each has an empty user id and password.
        /// </summary>
        static private ConnectionValidation.ConnectionAttributes [] s_valid = new
             ConnectionValidation.ConnectionAttributes [] {
            new ConnectionValidation.ConnectionAttributes ("d:\\databases\\construction sample data",
                 String.Empty, String.Empty),
            new ConnectionValidation.ConnectionAttributes ("d:\\databases\\electrical contractor sample data", 
                String.Empty, String.Empty),
            new ConnectionValidation.ConnectionAttributes ("d:\\databases\\home builder sample data",
                String.Empty, String.Empty),
            new ConnectionValidation.ConnectionAttributes ("d:\\databases\\pm sample data",
                String.Empty, String.Empty)
        };
        /// <summary>
        /// A qualifier that names no database, so Open is expected to throw.
        /// </summary>
        static private ConnectionValidation.ConnectionAttributes [] s_invalid = new
             ConnectionValidation.ConnectionAttributes [] {
            new ConnectionValidation.ConnectionAttributes ("bogus", String.Empty, String.Empty)
        };
        
        /// <summary>
        /// Position of the next valid set; reset to 0 in SetUp and whenever the sets run out.
        /// </summary>
        private Int32 idxValid;
        
        /// <summary>
        /// Trace with the four sets: calls 1 to 4 apply entries 0 to 3 and return true, leaving
        /// idxValid at 4; call 5 sets it back to 0 and returns false, which ends the caller's loop
        /// and readies the next one.
        /// </summary>
        protected override Boolean SetValidConnectAttributes ()
        {
            if (idxValid < s_valid.Length)
            {
                ConnectionUnderTest.DatabaseQualifier = s_valid [idxValid].DBQ;
                ConnectionUnderTest.UserID = s_valid [idxValid].UID;
                ConnectionUnderTest.Password = s_valid [idxValid].PWD;
                ++idxValid;
                return true;
            }

            idxValid = 0;
            return false;
        }
        
        /// <summary>
        /// Position of the next invalid set, with the same reset rules as idxValid.
        /// </summary>
        private Int32 idxInvalid;

        /// <summary>
        /// Works like SetValidConnectAttributes over s_invalid; with its single entry, the first
        /// call returns true and the second resets the index and returns false.
        /// </summary>
        protected override Boolean SetInvalidConnectAttributes ()
        {
            if (idxInvalid < s_invalid.Length)
            {
                ConnectionUnderTest.DatabaseQualifier = s_invalid [idxInvalid].DBQ;
                ConnectionUnderTest.UserID = s_invalid [idxInvalid].UID;
                ConnectionUnderTest.Password = s_invalid [idxInvalid].PWD;
                ++idxInvalid;
                return true;
            }

            idxInvalid = 0;
            return false;
        }
        #endregion

        #region NUnit methods
        /// <summary>
        /// Runs before every test. A new connection is created by type name, so each test starts
        /// with an unopened connection and both iterators at their first set.
        /// </summary>
        [SetUp] public void SetUp ()
        {
            ConnectionUnderTest = ConnectionFactory.CreateConnection ("Accounting Data");
            idxValid = 0;
            idxInvalid = 0;
        }

        /// <summary>
        /// Only drops the reference; closing is left to the tests that open the connection.
        /// </summary>
        [TearDown] public void TearDown ()
        {
            ConnectionUnderTest = null;
        }
        #endregion
    }
    #endregion

    #region Cursor factory validation
    internal class CursorFactoryValidation
    {
        #region Constructors
        public CursorFactoryValidation ()
        {
        }
        #endregion
    }
    #endregion

    #region Cursor validation common tests
    /// <summary>
    /// Base fixture for cursor tests that need nothing but an IDataCursor: navigation both ways and
    /// field access. Subclasses assign CursorUnderTest once in FixtureSetup, so all three tests
    /// share one cursor, and each test repositions it with FetchFirst or FetchLast before reading.
    /// </summary>
    public abstract class CursorValidationLevelOne
    {
        #region Private data
        /// <summary>
        /// Cursor shared by every test in the fixture.
        /// </summary>
        IDataCursor _cursor;
        #endregion

        #region Constructors
        protected CursorValidationLevelOne ()
        {
            _cursor = null;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Set once per fixture; FixtureTearDown closes the cursor through it.
        /// </summary>
        public IDataCursor CursorUnderTest
        {
            get
            {
                return _cursor;
            }
            set
            {
                _cursor = value;
            }
        }
        #endregion

        #region NUnit methods
        /// <summary>
        /// Checks that stepping forward visits exactly RecordCount records. With a count of 3,
        /// FetchFirst lands on the first record, the loop counts it (idx 1), two FetchNext calls
        /// succeed (idx 2 and 3), and the third fails and ends the loop, so idx equals 3.
        /// </summary>
        [Test] public void ForwardNavigation ()
        {
            Int32 cnt;
        
            cnt = _cursor.RecordCount;

            if (cnt > 0)
            {
                Int32 idx = 0;
                Boolean result = _cursor.FetchFirst ();
                
                Assert.IsTrue (result);

                do
                {
                    // idx counts the record the cursor stands on before each FetchNext, so the
                    // last record is counted before the failing call ends the loop.
                    ++idx;
                    result = _cursor.FetchNext ();
                }
                while (result);

                Assert.IsFalse (result);
                Assert.AreEqual (cnt, idx);
            }
            else
            {
                // With no records, FetchFirst itself must fail.
                Boolean result = _cursor.FetchFirst ();
                Assert.IsFalse (result);
            }

            // Fails either way. 
            Assert.IsFalse (_cursor.FetchNext ());
        }

        /// <summary>
        /// Mirror of ForwardNavigation from the end: FetchLast, then FetchPrevious until it fails,
        /// counting RecordCount records, and one more FetchPrevious past the start must also fail.
        /// </summary>
        [Test] public void ReverseNavigation ()
        {
            Int32 cnt;

            cnt = _cursor.RecordCount;

            if (cnt > 0)
            {
                Int32 idx = 0;
                Boolean result = _cursor.FetchLast ();

                Assert.IsTrue (result);

                do
                {
                    ++idx;
                    result = _cursor.FetchPrevious ();
                }
                while (result);

                Assert.IsFalse (result);
                Assert.AreEqual (cnt, idx);
            }
            else
            {
                Boolean result = _cursor.FetchLast ();
                Assert.IsFalse (result);
            }

            // Fails either way. 
            Assert.IsFalse (_cursor.FetchPrevious ());
        }

        /// <summary>
        /// Checks, for every record, that reading a field by field number and by field name yields
        /// the same value that GetValues puts at that field's ordinal position.
        /// </summary>
        [Test] public void FieldAccessibility ()
        {
            // Test accessible by name and number. 
            IDataRecordBuffer buffer = _cursor.RecordBuffer;
            Assert.IsNotNull (buffer);
            IDataFieldSchema schema = buffer.FieldSchema;
            Assert.IsNotNull (schema);
            // Field numbers and names are collected once, in ordinal order, so list position k
            // lines up with vs[k] below.
            ArrayList ordinals = new ArrayList ();
            ArrayList names = new ArrayList ();

            // Build the field number and name collections. 
            Int32 o, n;
            String s;
            for (o = 0; o < schema.FieldCount; ++o)
            {
                // The indexer is keyed by field number, which is looked up from the ordinal here
                // instead of being assumed equal to it.
                n = schema.GetFieldNumByOrdinal(o);
                ordinals.Add(n);
                s = schema.GetFieldName(n);
                names.Add(s);
            }

            // Check access to fields. 
            Boolean result = _cursor.FetchFirst();
            // With no records, FetchFirst returns false and the loop body never runs, so an empty
            // cursor passes after only the schema checks.
            while (result)
            {
                // Get field values. 
                object [] vs = new object [schema.FieldCount];
                // GetValues must report that it filled all FieldCount slots.
                Int32 cnt = buffer.GetValues(vs);
                Assert.AreEqual(schema.FieldCount, cnt);

                Int32 idx = 0;
                object item;
                foreach (Int32 ordinal in ordinals)
                {
                    // The loop variable holds the field number stored in the list, not the
                    // ordinal.
                    item = buffer [ordinal];
                    Assert.AreEqual(vs [idx++], item);
                }
                
                idx = 0;
                foreach (String name in names)
                {
                    // Same check by name; idx restarts at 0 so each name lines up with the same
                    // slot as its number did.
                    item = buffer [name];
                    Assert.AreEqual (vs [idx++], item);
                }

                // Advancing here is what ends the loop once FetchNext returns false past the last
                // record.
                result = _cursor.FetchNext ();
            }
        }
        #endregion
    }
    #endregion
    #endregion
    #region Connections and cursors for testing purposes
    #region Null TSIO connection
    // NullConnection facilitates the construction of file manager and 
    // cursor, independent of the configuration in sageconfig.xml. 
    internal class NullConnection
         : IDataConnection
    {
        #region Private fields
        // Local state of the connection. 
        private ConnectState _state;
        #endregion

        #region Constructors
        /// <summary>
        /// The constructor will assign a constant value to the state of the 
        /// connection, since its state is not automatically configured for this test class. 
        /// </summary>
        /// <param name="state">A state constant: Open or Closeed. </param>
        public NullConnection (ConnectState state)
        {
            // Records the given state; Open and Close overwrite it later.
            _state = state;
        }
        #endregion
        
        #region IDataConnection Implementation
        /// <summary>
        /// Delegates with read-only mode and open_incompatible set to true.
        /// </summary>
        public IDataCursor CreateCursor (string name)
        {
            return CreateCursor (name, CursorMode.ReadOnly, true);
        }

        /// <summary>
        /// Always returns null; the cursors in these fixtures are built with their own constructors
        /// instead of through this method.
        /// </summary>
        public IDataCursor CreateCursor (string name, CursorMode mode, bool open_incompatible)
        {
            return null;
        }

        /// <summary>
        /// Hands back a NoOpTransaction bound to this connection.
        /// </summary>
        public IDataTransaction BeginTransaction ()
        {
            return new NoOpTransaction (this);
        }

        /// <summary>
        /// Only changes the reported state.
        /// </summary>
        public void Open ()
        {
            _state = ConnectState.Open;
        }

        /// <summary>
        /// Only changes the reported state.
        /// </summary>
        public void Close ()
        {
            _state = ConnectState.Closed;
        }

        /// <summary>
        /// Throws a plain Exception on every call.
        /// </summary>
        public void CreateFile (string fileName, string dictionaryname)
        {
            throw new Exception ("Currently not implemented");
        }

        /// <summary>
        /// Reports whatever the constructor, Open or Close last stored.
        /// </summary>
        public ConnectState State
        {
            get { return _state; }
        }

        #region Not Implement section
        /// <summary>
        /// These members drop any value given to a setter and return fixed values: empty strings,
        /// NameMode 0, a null schema and a TransactionGroup of -1.
        /// </summary>
        public string DatabaseQualifier
        {
            get  { return String.Empty; }
            set {}
        }
        public NameMode NamingMode
        {
            get { return 0; }
            set {}
        }
        public IDataSchema Schema
        {
            get { return null;  }
        }
        public String Password
        {
            set {}
            get { return String.Empty; }
        }
        public Int32 TransactionGroup
        {
            get { return -1; }
        }
        public String UserID
        {
            get { return String.Empty; }
            set {}
        }
        #endregion
        #endregion
    }
    #endregion        
    
    #region Cursor validation classes
    #region Cursor test for Accounting definition cursors
    [TestFixture]
    public class Test_AuthDefCursor
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Builds the chain from the bottom up: a FileScanner over the .DCT files in two resolved
        /// dictionary folders, a FileScanCursor over its matches, a DictionaryFileManager built
        /// from the folder and that cursor, and an AuthDefCursor on top.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            // Create the cursor. 
            IDataConnection con = new NullConnection (ConnectState.Open);
            folder = new DataFolder ();
            FileScanner scn = new FileScanner ();
            // User data attached to both specifications: the file type and false, the same first
            // two entries that the factory's dictionary path passes, without a file id.
            Object [] ds = new Object [] { typeof (TsioDictionaryFile), false };
            
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Accounting.Dictionaries"), "*.DCT", ds);
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Estimating.Dictionaries"), "*.DCT", ds);

            FileScanCursor fsc = new FileScanCursor (con, scn);
            IFileManager fmg = new DictionaryFileManager (folder, fsc);
            AuthDefCursor auth = new AuthDefCursor (con, fmg);
            CursorUnderTest = auth;
        }

        /// <summary>
        /// Closes the cursor before the folder it was built from.
        /// </summary>
        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
            folder.Close ();
        }
        #endregion

        #region Private data
        /// <summary>
        /// Kept so FixtureTearDown can close it.
        /// </summary>
        private IVirtualDataFolder folder = null;
        #endregion
    }
    #endregion
    
    #region Cursor test for ACCOUNTING.Dictionaries FieldDef.dct
    [TestFixture]
    public class Test_FieldDefCursor
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Same scanner and file manager chain as Test_AuthDefCursor, with a FieldDefCursor on top.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            // Create the cursor. 
            IDataConnection con = new NullConnection (ConnectState.Open);
            folder = new DataFolder ();
            FileScanner scn = new FileScanner ();
            Object [] ds = new Object [] { typeof (TsioDictionaryFile), false };
            
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Accounting.Dictionaries"), "*.DCT", ds);
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Estimating.Dictionaries"), "*.DCT", ds);

            FileScanCursor fsc = new FileScanCursor (con, scn);
            IFileManager fmg = new DictionaryFileManager (folder, fsc);
            FieldDefCursor auth = new FieldDefCursor (con, fmg);
            CursorUnderTest = auth;
        }

        /// <summary>
        /// Closes the cursor, then the folder.
        /// </summary>
        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
            folder.Close ();
        }
        #endregion

        #region Private data
        private IVirtualDataFolder folder = null;
        #endregion
    }
    #endregion
    
    #region Cursor test for ACCOUNTING.Dictionaries FileDef.dct
    [TestFixture]
    public class Test_DctFileDefCursor
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Same scanner and file manager chain, with a FileDefCursor on top.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            // Create the cursor. 
            IDataConnection con = new NullConnection (ConnectState.Open);
            folder = new DataFolder ();
            FileScanner scn = new FileScanner ();
            Object [] ds = new Object [] { typeof (TsioDictionaryFile), false };
            
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Accounting.Dictionaries"), "*.DCT", ds);
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Estimating.Dictionaries"), "*.DCT", ds);

            FileScanCursor fsc = new FileScanCursor (con, scn);
            IFileManager fmg = new DictionaryFileManager (folder, fsc);
            FileDefCursor auth = new FileDefCursor (con, fmg);
            CursorUnderTest = auth;
        }

        /// <summary>
        /// Closes the cursor, then the folder.
        /// </summary>
        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
            folder.Close ();
        }
        #endregion

        #region Private data
        private IVirtualDataFolder folder = null;
        #endregion
    }
    #endregion
    
    #region Cursor test for file scanning
    [TestFixture]
    public class Test_FileScanCursor
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Tests the scan cursor by itself: specifications are added without user data and no file
        /// manager is built, so records come straight from the scanner's matches.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            // Create the cursor. 
            IDataConnection con = new NullConnection (ConnectState.Open);
            FileScanner scn = new FileScanner ();
            
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Accounting.Dictionaries"), "*.DCT");
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Estimating.Dictionaries"), "*.DCT");

            FileScanCursor fsc = new FileScanCursor (con, scn);
            CursorUnderTest = fsc;
        }

        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            // Only the cursor is closed; this fixture creates no folder.
            CursorUnderTest.Close ();
        }
        #endregion
    }
    #endregion
    
    #region Cursor test for ACCOUNTING.Dictionaries HeadDef.dct
    [TestFixture]
    public class Test_HeadDefCursor
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Same scanner and file manager chain, with a HeadDefCursor on top.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            // Create the cursor. 
            IDataConnection con = new NullConnection (ConnectState.Open);
            folder = new DataFolder ();
            FileScanner scn = new FileScanner ();
            Object [] ds = new Object [] { typeof (TsioDictionaryFile), false };
            
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Accounting.Dictionaries"), "*.DCT", ds);
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Estimating.Dictionaries"), "*.DCT", ds);

            FileScanCursor fsc = new FileScanCursor (con, scn);
            IFileManager fmg = new DictionaryFileManager (folder, fsc);
            HeadDefCursor auth = new HeadDefCursor (con, fmg);
            CursorUnderTest = auth;
        }

        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
            folder.Close ();
        }
        #endregion

        #region Private data
        private IVirtualDataFolder folder = null;
        #endregion
    }
    #endregion
    
    #region Cursor test for a record from AcctgLink.GLT
    [TestFixture]
    public class Test_IORecordCursor
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Opens a data folder read-only with an empty user id and password, opens one data file
        /// inside it, and builds an IORecordCursor over the record that GetRecord returns for 1
        /// from that file's data.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            // Create the cursor. 
            IDataConnection con = new NullConnection (ConnectState.Open);
            String path = Sage.Configuration.Paths.ResolveUrl ("tsPath://Environment.TS_SANDBOX/Data/Construction Sample Data");
            folder = new DataFolder (path, CursorMode.ReadOnly, String.Empty, String.Empty);
            String filePath = Sage.Configuration.Paths.ResolveUrl ("tsPath://Environment.TS_SANDBOX/Data/Construction Sample Data/Current.GLT");
            dataFile = new XioDataFile (folder);
            dataFile.Open (filePath, CursorMode.ReadOnly);
            IORecordCursor auth = new IORecordCursor (con, dataFile.Data.GetRecord (1));
            CursorUnderTest = auth;
        }

        /// <summary>
        /// Releases in reverse order of creation: cursor, then data file, then folder.
        /// </summary>
        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
            dataFile.Close ();
            dataFile = null;
            folder.Close ();
        }
        #endregion

        #region Private data
        private IVirtualDataFolder folder = null;
        private IVirtualDataFile dataFile = null;
        #endregion
    }
    #endregion
    
    #region Cursor tests for Accounting Items alpha sorted cursor
    [TestFixture]
    public class Test_ItemAlphaCursor
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Stacks two cursors: ItemAlphaCursor takes a FieldDefCursor as its source, not a file
        /// manager.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            // Create the cursor. 
            IDataConnection con = new NullConnection (ConnectState.Open);
            folder = new DataFolder ();
            FileScanner scn = new FileScanner ();
            Object [] ds = new Object [] { typeof (TsioDictionaryFile), false };
            
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Accounting.Dictionaries"), "*.DCT", ds);
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Estimating.Dictionaries"), "*.DCT", ds);

            FileScanCursor fsc = new FileScanCursor (con, scn);
            IFileManager fmg = new DictionaryFileManager (folder, fsc);
            FieldDefCursor rec = new FieldDefCursor (con, fmg);
            ItemAlphaCursor auth = new ItemAlphaCursor (con, rec);
            CursorUnderTest = auth;
        }

        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
            folder.Close ();
        }
        #endregion
        
        #region Private data
        private IVirtualDataFolder folder = null;
        #endregion
    }
    #endregion
    
    #region Cursor test for ACCOUNTING.Dictionaries KeyDef.dct
    [TestFixture]
    public class Test_KeyDefCursor
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Same scanner and file manager chain, with a KeyDefCursor on top.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            // Create the cursor. 
            IDataConnection con = new NullConnection (ConnectState.Open);
            folder = new DataFolder ();
            FileScanner scn = new FileScanner ();
            Object [] ds = new Object [] { typeof (TsioDictionaryFile), false };
            
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Accounting.Dictionaries"), "*.DCT", ds);
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Estimating.Dictionaries"), "*.DCT", ds);

            FileScanCursor fsc = new FileScanCursor (con, scn);
            IFileManager fmg = new DictionaryFileManager (folder, fsc);
            KeyDefCursor auth = new KeyDefCursor (con, fmg);
            CursorUnderTest = auth;
        }

        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
            folder.Close ();
        }
        #endregion

        #region Private data
        private IVirtualDataFolder folder = null;
        #endregion
    }
    #endregion
    
    #region Cursor test for ACCOUNTING.Dictionaries RecordDef.dct
    [TestFixture]
    public class Test_RecordDefCursor
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Same scanner and file manager chain, with a RecordDefCursor on top.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            // Create the cursor. 
            IDataConnection con = new NullConnection (ConnectState.Open);
            folder = new DataFolder ();
            FileScanner scn = new FileScanner ();
            Object [] ds = new Object [] { typeof (TsioDictionaryFile), false };
            
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Accounting.Dictionaries"), "*.DCT", ds);
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Estimating.Dictionaries"), "*.DCT", ds);

            FileScanCursor fsc = new FileScanCursor (con, scn);
            IFileManager fmg = new DictionaryFileManager (folder, fsc);
            RecordDefCursor auth = new RecordDefCursor (con, fmg);
            CursorUnderTest = auth;
        }

        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
            folder.Close ();
        }
        #endregion

        #region Private data
        private IVirtualDataFolder folder = null;
        #endregion
    }
    #endregion
    
    #region Cursor test for ACCOUNTING.Dictionaries SecureDef.dct
    [TestFixture]
    public class Test_SecureDefCursor
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Same scanner and file manager chain, with a SecureDefCursor on top.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            // Create the cursor. 
            IDataConnection con = new NullConnection (ConnectState.Open);
            folder = new DataFolder ();
            FileScanner scn = new FileScanner ();
            Object [] ds = new Object [] { typeof (TsioDictionaryFile), false };
            
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Accounting.Dictionaries"), "*.DCT", ds);
            scn.AddSpecification (
                Sage.Configuration.Paths.ResolveUrl ("tsPath://Estimating.Dictionaries"), "*.DCT", ds);

            FileScanCursor fsc = new FileScanCursor (con, scn);
            IFileManager fmg = new DictionaryFileManager (folder, fsc);
            SecureDefCursor auth = new SecureDefCursor (con, fmg);
            CursorUnderTest = auth;
        }

        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
            folder.Close ();
        }
        #endregion

        #region Private data
        private IVirtualDataFolder folder = null;
        #endregion
    }
    #endregion
    #endregion
    
    #region System folder connections
    /// <summary>
    /// Connection tests for the "System" connection type, with one valid qualifier and one invalid
    /// one.
    /// </summary>
    [TestFixture]
    public class Test_SystemFolderConnection
         : ConnectionValidation
    {
        #region ConnectionValidation abstract methods
        /// <summary>
        /// A single valid set, so StressOpen performs 40 open and close cycles.
        /// </summary>
        static private ConnectionValidation.ConnectionAttributes [] s_valid = new
             ConnectionValidation.ConnectionAttributes [] {
            new ConnectionValidation.ConnectionAttributes ("local", String.Empty, String.Empty)
        };
        static private ConnectionValidation.ConnectionAttributes [] s_invalid = new
             ConnectionValidation.ConnectionAttributes [] {
            new ConnectionValidation.ConnectionAttributes ("bogus", String.Empty, String.Empty)
        };
        
        private Int32 idxValid;
        
        /// <summary>
        /// Same iterator as the accounting fixture; with one entry it returns true once, then
        /// resets and returns false.
        /// </summary>
        protected override Boolean SetValidConnectAttributes ()
        {
            if (idxValid < s_valid.Length)
            {
                ConnectionUnderTest.DatabaseQualifier = s_valid [idxValid].DBQ;
                ConnectionUnderTest.UserID = s_valid [idxValid].UID;
                ConnectionUnderTest.Password = s_valid [idxValid].PWD;
                ++idxValid;
                return true;
            }

            idxValid = 0;
            return false;
        }
        
        private Int32 idxInvalid;

        /// <summary>
        /// Same pattern over the single invalid set.
        /// </summary>
        protected override Boolean SetInvalidConnectAttributes ()
        {
            if (idxInvalid < s_invalid.Length)
            {
                ConnectionUnderTest.DatabaseQualifier = s_invalid [idxInvalid].DBQ;
                ConnectionUnderTest.UserID = s_invalid [idxInvalid].UID;
                ConnectionUnderTest.Password = s_invalid [idxInvalid].PWD;
                ++idxInvalid;
                return true;
            }

            idxInvalid = 0;
            return false;
        }
        #endregion

        #region NUnit methods
        /// <summary>
        /// A fresh System connection for each test, with both iterators rewound.
        /// </summary>
        [SetUp] public void SetUp ()
        {
            ConnectionUnderTest = ConnectionFactory.CreateConnection ("System");
            idxValid = 0;
            idxInvalid = 0;
        }

        /// <summary>
        /// Closes the connection before dropping it, unlike the accounting fixture's TearDown.
        /// </summary>
        [TearDown] public void TearDown ()
        {
            ConnectionUnderTest.Close ();
            ConnectionUnderTest = null;
        }
        #endregion
    }
    #endregion

    #region Cursor level one tests    
    #region System Folder file types
    /// <summary>
    /// Runs the level-one cursor tests on a DataTableCursor over the table that
    /// Tables.SystemFileTypesTable builds under the given name.
    /// </summary>
    [TestFixture]
    public class Test_SystemFolderFileTypes
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            IDataConnection con = new NullConnection (ConnectState.Open);
            DataTableCursor fil = new DataTableCursor (con, Tables.SystemFileTypesTable ("TEST_FILE_TYPES"));
            CursorUnderTest = fil;
        }

        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
        }
        #endregion
    }
    #endregion
    
    #region System Folder fields
    [TestFixture]
    public class Test_SystemFolderFields
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Same tests on a DataTableCursor over the table from Tables.SystemFieldsTable.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            IDataConnection con = new NullConnection (ConnectState.Open);
            DataTableCursor fld = new DataTableCursor (con, Tables.SystemFieldsTable ("TEST_FIELDS"));
            CursorUnderTest = fld;
        }

        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
        }
        #endregion
    }
    #endregion
    
    #region System Folder custom lists
    [TestFixture]
    public class Test_SystemFolderCustomLists
         : CursorValidationLevelOne
    {
        #region NUnit Methods
        /// <summary>
        /// Same tests on a DataTableCursor over the table from Tables.SystemCustomListsTable.
        /// </summary>
        [TestFixtureSetUp] public void FixtureSetup ()
        {
            IDataConnection con = new NullConnection (ConnectState.Open);
            DataTableCursor lst = new DataTableCursor (con, Tables.SystemCustomListsTable ("TEST_CUSTOM_LISTS"));
            CursorUnderTest = lst;
        }

        [TestFixtureTearDown] public void FixtureTearDown ()
        {
            CursorUnderTest.Close ();
        }
        #endregion
    }
    #endregion
    #endregion
    #endregion
}
