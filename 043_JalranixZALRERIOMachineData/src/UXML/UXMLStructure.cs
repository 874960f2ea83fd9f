namespace Jalranix.ZALRERIO.MachineData.UXML;
