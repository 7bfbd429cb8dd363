// Test stand-in for the external fast minor migration executor that each migration package ships
// in FastMinorMigrationExecutor/. It is started as `dotnet <executor>.dll execute -st=... -u=... -psw=...`
// in the folder holding the unpacked minor migration, and ends with 0 unless that folder holds a
// file named "fail" (then 1).
return args.FirstOrDefault() == "execute" && !File.Exists("fail") ? 0 : 1;
