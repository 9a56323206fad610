// Stands in for the project's REST and image-upload servers: in memory, loopback only.
Server.ServerApp.Build(args).Run();
