// The program's one logger (ValvaTec.Common.Log), for the files that call Log without using ValvaTec.Common.
global using Log = ValvaTec.Common.Log;
