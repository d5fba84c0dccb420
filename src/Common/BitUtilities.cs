// BitUtilities is the name HardDiskVolumeSerialIdentifierAlgorithm gives MachineProfile, the mounted
// Linux volume it reads the volume label and serial of (EscapedMountPath, DriveLabel).
global using BitUtilities = com.garravan.Client.Utils.MachineProfile;
