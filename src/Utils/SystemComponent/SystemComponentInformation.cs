/*
 * Builds one of each hardware and account information object in its constructor and exposes them
 * through read-only properties. Creating the hard drive, board, network, OS, processor, sound,
 * account and video objects runs their WMI queries at once. Building this object therefore
 * performs those queries synchronously, one after another, in the order the fields are assigned.
 * Nothing is queried again later, so current values need a new instance.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class SystemComponentInformation
	{
		private BIOSInformation biosInformation;

		private CDROMInformation cdromInformation;

		private ComputerSystemInformation computerSystemInformation;

		private HardDriveInformation hardDriveInformation;

		private MotherboardInformation motherboardInformation;

		private NetworkInterfaceInformation networkInterfaceInformation;

		private OperatingSystemInformation operatingSystemInformation;

		private ProcessorInformation processorInformation;

		private SoundCardInformation soundCardInformation;

		private UserAccountInformation userAccountInformation;

		private VideoCardInformation videoCardInformation;

		public BIOSInformation BIOSInformation => biosInformation;

		public CDROMInformation CDROMInformation => cdromInformation;

		public ComputerSystemInformation ComputerSystemInformation => computerSystemInformation;

		public HardDriveInformation HardDriveInformation => hardDriveInformation;

		public MotherboardInformation MotherboardInformation => motherboardInformation;

		public NetworkInterfaceInformation NetworkInterfaceInformation => networkInterfaceInformation;

		public OperatingSystemInformation OperatingSystemInformation => operatingSystemInformation;

		public ProcessorInformation ProcessorInformation => processorInformation;

		public SoundCardInformation SoundCardInformation => soundCardInformation;

		public UserAccountInformation UserAccountInformation => userAccountInformation;

		public VideoCardInformation VideoCardInformation => videoCardInformation;

		/// <summary>
		/// For the components built on SystemComponent, query failures are caught inside RunQuery.
		/// A failure leaves that component's lists or strings empty and does not stop this
		/// constructor.
		/// </summary>
		public SystemComponentInformation()
		{
			biosInformation = new BIOSInformation();
			cdromInformation = new CDROMInformation();
			computerSystemInformation = new ComputerSystemInformation();
			hardDriveInformation = new HardDriveInformation();
			motherboardInformation = new MotherboardInformation();
			networkInterfaceInformation = new NetworkInterfaceInformation();
			operatingSystemInformation = new OperatingSystemInformation();
			processorInformation = new ProcessorInformation();
			soundCardInformation = new SoundCardInformation();
			userAccountInformation = new UserAccountInformation();
			videoCardInformation = new VideoCardInformation();
		}
	}
}
