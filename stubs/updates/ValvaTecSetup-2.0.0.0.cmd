@echo off
rem Stand-in for a ValvaTec installer, served by the stub update server (UpdateServerStub).
echo ValvaTec stub installer 2.0.0.0: nothing is installed.
