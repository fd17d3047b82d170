namespace Carbon.Kit.Data.Ports;
