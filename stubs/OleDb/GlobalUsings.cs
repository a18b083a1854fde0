// Points the System.Data.OleDb names that ObdaRa.Utils.DBConnection uses at the Jet stand-in in
// OleDbJet.cs (Mono has no OLE DB). Aliases win over the types of `using System.Data.OleDb;`.
global using OleDbConnection = Leaf.Stubs.OleDb.OleDbConnection;
global using OleDbCommand = Leaf.Stubs.OleDb.OleDbCommand;
global using OleDbParameter = Leaf.Stubs.OleDb.OleDbParameter;
global using OleDbParameterCollection = Leaf.Stubs.OleDb.OleDbParameterCollection;
global using OleDbDataAdapter = Leaf.Stubs.OleDb.OleDbDataAdapter;
global using OleDbSchemaGuid = Leaf.Stubs.OleDb.OleDbSchemaGuid;
global using OleDbType = Leaf.Stubs.OleDb.OleDbType;
