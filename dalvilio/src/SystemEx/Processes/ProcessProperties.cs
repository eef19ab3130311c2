using System;

namespace dalvilio.SystemEx.Processes
{
    /// <summary>
    /// Property set of an WMI process.
    /// </summary>
    public class ProcessProperties
    {
        /// <summary>
        /// Short description of the object-a one-line string.
        /// </summary>
        public string Caption
        {
            // The getter returns the stored reference unchanged, so a caller reads exactly what
            // was last assigned.
            get { return _Caption; }
            // No property in this class validates, trims or converts its value. Each setter
            // overwrites its field with whatever string it receives, including empty and null.
            set { _Caption = value; }
        }

        /// <summary>
        /// Command line used to start a specific process, if applicable.
        /// </summary>
        public string CommandLine
        {
            get { return _CommandLine; }
            set { _CommandLine = value; }
        }

        /// <summary>
        /// Name of the class or subclass used in the creation of an instance.
        /// </summary>
        public string CreationClassName
        {
            get { return _CreationClassName; }
            set { _CreationClassName = value; }
        }

        /// <summary>
        /// Date and time the object was created.
        /// </summary>
        public string CreationDate
        {
            // The date is kept as text and never parsed here, so its format depends entirely on
            // whoever assigns it. Convert dates to DateTime before comparing or sorting them.
            get { return _CreationDate; }
            set { _CreationDate = value; }
        }

        /// <summary>
        /// Creation class name.
        /// </summary>
        public string CSCreationClassName
        {
            get { return _CSCreationClassName; }
            set { _CSCreationClassName = value; }
        }

        /// <summary>
        /// Name of the scoping computer.
        /// </summary>
        public string CSName
        {
            get { return _CSName; }
            set { _CSName = value; }
        }

        /// <summary>
        /// Short textual description of the object.
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// Path to the associated executable file of the process.
        /// </summary>
        public string ExecutablePath
        {
            get { return _ExecutablePath; }
            set { _ExecutablePath = value; }
        }

        /// <summary>
        /// String that indicates that the execution state of the process.
        /// </summary>
        /// <remarks>
        /// Other;
        /// Ready;
        /// Running;
        /// Blocked;
        /// Suspended Blocked;
        /// Suspended Ready;
        /// Terminated;
        /// Stopped;
        /// Growing
        /// </remarks>
        public string ExecutionState
        {
            // The values listed in the remarks are not enforced, because the setter accepts any
            // string. Code that switches on this value needs a default branch for text outside
            // that list and for "".
            get { return _ExecutionState; }
            set { _ExecutionState = value; }
        }

        /// <summary>
        /// Handle that identifies the process.
        /// </summary>
        public string Handle
        {
            // This is a string copy of the identifier, not an operating-system handle object.
            // Holding or discarding an instance keeps nothing open and needs no disposal.
            get { return _Handle; }
            set { _Handle = value; }
        }

        /// <summary>
        /// Count of the open handles that this process has. Handles are items that an application must use to access system resources.
        /// </summary>
        public string HandleCount
        {
            // Counts are stored as text, so comparing two of them with an ordinal string
            // comparison is lexical, and "9" sorts after "10". Parse them to numbers first, for
            // example with long.TryParse, which returns false for "".
            get { return _HandleCount; }
            set { _HandleCount = value; }
        }

        /// <summary>
        /// Date and time the object was installed.
        /// </summary>
        public string InstallDate
        {
            get { return _InstallDate; }
            set { _InstallDate = value; }
        }

        /// <summary>
        /// Kernel mode time of the process.
        /// </summary>
        public string KernelModeTime
        {
            // Timing values are also text, so they must be parsed before they can be subtracted or
            // summed. A value that was never set is "", which yields no number.
            get { return _KernelModeTime; }
            set { _KernelModeTime = value; }
        }

        /// <summary>
        /// Largest number of memory bytes that the process can decommit. The working set is the amount of memory that is physically used by the process, not including pages that can be backed out to disk.
        /// </summary>
        public string MaximumWorkingSetSize
        {
            get { return _MaximumWorkingSetSize; }
            set { _MaximumWorkingSetSize = value; }
        }

        /// <summary>
        /// Unqualified 32-bit integer value that specifies the current number of kilobytes that a process is using. The unit of measurement is kilobytes.
        /// </summary>
        public string MemoryUsage
        {
            get { return _MemoryUsage; }
            set { _MemoryUsage = value; }
        }

        /// <summary>
        /// Smallest number of memory bytes that the process requires to be commited. The working set is the amount of memory that is physically used by the process, not including pages that can be backed out to disk.
        /// </summary>
        public string MinimumWorkingSetSize
        {
            get { return _MinimumWorkingSetSize; }
            set { _MinimumWorkingSetSize = value; }
        }

        /// <summary>
        /// Name used to identify the process object.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Name of the first concrete subclass of CIM_OperatingSystem in the inheritance chain used in the creation of an instance.
        /// </summary>
        public string OSCreationClassName
        {
            get { return _OSCreationClassName; }
            set { _OSCreationClassName = value; }
        }

        /// <summary>
        /// Name of the operating system instance where the process is running.
        /// </summary>
        public string OSName
        {
            get { return _OSName; }
            set { _OSName = value; }
        }

        /// <summary>
        /// Count of the I/O operations that a process generates. I/O operations include file, network, or device input and output, as well as file operations.
        /// </summary>
        public string OtherOperationCount
        {
            get { return _OtherOperationCount; }
            set { _OtherOperationCount = value; }
        }

        /// <summary>
        /// Amount of data that a process transfers after an I/O operation that does not involve a read or write operation. I/O operations include file, network, or device input and output, as well as control operations. The unit of measure is bytes.
        /// </summary>
        public string OtherTransferCount
        {
            get { return _OtherTransferCount; }
            set { _OtherTransferCount = value; }
        }

        /// <summary>
        /// Failure of a thread to find a page of memory in the set of pages allocated to that thread. A page fault can be a hard fault (a page is fetched from disk) or a soft fault (the page might be on the standby list or being used by another process sharing the page).
        /// </summary>
        public string PageFaults
        {
            get { return _PageFaults; }
            set { _PageFaults = value; }
        }

        /// <summary>
        /// Maximum number of pages that the process can use at one time. This number is no longer supported and is always 0.
        /// </summary>
        public string PageFileUsage
        {
            get { return _PageFileUsage; }
            set { _PageFileUsage = value; }
        }

        /// <summary>
        /// Process identifier of a parent process. It can be used to identify a process that is different from the process that is represented by this instance. Even though the value might be valid, it is not valid if the process specified is no longer running.
        /// </summary>
        public string ParentProcessId
        {
            // Linking a process to its parent means comparing this text with another instance's
            // ProcessId, so the two strings must match exactly. Under ordinal comparison "4" and "
            // 4" are different strings.
            get { return _ParentProcessId; }
            set { _ParentProcessId = value; }
        }

        /// <summary>
        /// Largest number of pages that the process was assigned to use at any one time. This number is no longer supported and is always set to 0.
        /// </summary>
        public string PeakPageFileUsage
        {
            get { return _PeakPageFileUsage; }
            set { _PeakPageFileUsage = value; }
        }
        
        /// <summary>
        /// Largest virtual address space that the process uses at any one time. The virtual address space is space that is reserved on the disk paging file for virtual memory pages of the process as compared to the amount of memory that is backed out to disk. The amount of memory used by the process does not usually affect the virtual size because the virtual size is the reserved space for memory.
        /// </summary>
        public string PeakVirtualSize
        {
            get { return _PeakVirtualSize; }
            set { _PeakVirtualSize = value; }
        }

        /// <summary>
        /// Largest number of pages the process has used at one time. Pages are the amount of memory that is physically used by the process, not including pages that can be backed out to disk.
        /// </summary>
        public string PeakWorkingSetSize
        {
            get { return _PeakWorkingSetSize; }
            set { _PeakWorkingSetSize = value; }
        }

        /// <summary>
        /// Current priority that the operating system assigns to the thread.
        /// </summary>
        public string Priority
        {
            get { return _Priority; }
            set { _Priority = value; }
        }

        /// <summary>
        /// Number of pages that the process has allocated that cannot be shared with other processes.
        /// </summary>
        public string PrivatePageCount
        {
            get { return _PrivatePageCount; }
            set { _PrivatePageCount = value; }
        }

        /// <summary>
        /// A new process is created by an existing process. The process ID is a process is created by an existing process. The process ID is a process ID that identifies and distinguishes the process from all other processes. The identifier remains the property of a process throughout its lifetime. A deleted process can have its process ID reused for another process.
        /// </summary>
        public string ProcessId
        {
            // ProcessId can be "" on an instance that was never filled. If it is used as a
            // dictionary key, skip such instances, since they would all share the "" key. A null
            // value here makes Dictionary<string, T> throw ArgumentNullException when it is used
            // as a key.
            get { return _ProcessId; }
            set { _ProcessId = value; }
        }

        /// <summary>
        /// Quota amount of memory that the kernel has allocated for the process for nonpaged pool. The process cannot run if this memory is not available. Nonpaged pool is memory that is never paged to disk.
        /// </summary>
        public string QuotaNonPagedPoolUsage
        {
            get { return _QuotaNonPagedPoolUsage; }
            set { _QuotaNonPagedPoolUsage = value; }
        }

        /// <summary>
        /// Quota amount of memory that the kernel has allocated for the process for paged pool. The process cannot run if this memory is not available. Paged pool is memory that is paged to disk when not in use.
        /// </summary>
        public string QuotaPagedPoolUsage
        {
            get { return _QuotaPagedPoolUsage; }
            set { _QuotaPagedPoolUsage = value; }
        }

        /// <summary>
        /// Largest value of QuotaNonpagedPoolUsage.
        /// </summary>
        public string QuotaPeakNonPagedPoolUsage
        {
            get { return _QuotaPeakNonPagedPoolUsage; }
            set { _QuotaPeakNonPagedPoolUsage = value; }
        }

        /// <summary>
        /// Largest value of QuotaPagedPoolUsage.
        /// </summary>
        public string QuotaPeakPagedPoolUsage
        {
            get { return _QuotaPeakPagedPoolUsage; }
            set { _QuotaPeakPagedPoolUsage = value; }
        }

        /// <summary>
        /// Number of read operations performed by the process. Read operations include all I/O activity generated by the process, but not limited to, file, network, and device I/O. Read operations also include control operations.
        /// </summary>
        public string ReadOperationCount
        {
            get { return _ReadOperationCount; }
            set { _ReadOperationCount = value; }
        }

        /// <summary>
        /// Amount of data that a process reads during an I/O operation that includes all I/O activity generated by the process, but not limited to, file, network, and device I/O. Other I/O operations include all control functions. The read process can be a data file, files, directory, network, or device.
        /// </summary>
        public string ReadTransferCount
        {
            get { return _ReadTransferCount; }
            set { _ReadTransferCount = value; }
        }

        /// <summary>
        /// Session ID that the process uses to access a window station of the desktop. The session ID of a process indicates the session in which the application was launched.
        /// </summary>
        public string SessionId
        {
            get { return _SessionId; }
            set { _SessionId = value; }
        }

        /// <summary>
        /// Current status of the object.
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// Time that the object was terminated.
        /// </summary>
        public string TerminationDate
        {
            get { return _TerminationDate; }
            set { _TerminationDate = value; }
        }

        /// <summary>
        /// Number of active threads in a process. An instruction is the basic unit of execution in a processor, and a thread is the object that manages the execution of an instruction. A process is the object that are the execution of a s executable program, and a thread is the object that manages the execution in a processor.
        /// </summary>
        public string ThreadCount
        {
            get { return _ThreadCount; }
            set { _ThreadCount = value; }
        }

        /// <summary>
        /// User mode time of the process.
        /// </summary>
        public string UserModeTime
        {
            get { return _UserModeTime; }
            set { _UserModeTime = value; }
        }

        /// <summary>
        /// Current size of the process in bytes.
        /// </summary>
        public string VirtualSize
        {
            // Sizes may exceed the range of int, so parse them as long to avoid OverflowException.
            // For example, "3000000000" fails int.Parse because it is above 2147483647, but it
            // fits in a long.
            get { return _VirtualSize; }
            set { _VirtualSize = value; }
        }

        /// <summary>
        /// Build number of the operating system.
        /// </summary>
        public string WindowsVersion
        {
            get { return _WindowsVersion; }
            set { _WindowsVersion = value; }
        }

        /// <summary>
        /// Amount of memory that is required for a process to execute efficiently, expressed in bytes.
        /// </summary>
        public string WorkingSetSize
        {
            get { return _WorkingSetSize; }
            set { _WorkingSetSize = value; }
        }
        /// <summary>
        /// Count of the write operations issued by the process. Write operations include all I/O activity generated by the process, but not limited to, file, network, and device I/O. Other operations include all control functions.
        /// </summary>
        public string WriteOperationCount
        {
            get { return _WriteOperationCount; }
            set { _WriteOperationCount = value; }
        }

        /// <summary>
        /// Amount of data written to other processes. The write process can be a data file, files, directory, network, or device. Write operations include all I/O activity generated by the process, but not limited to, file, network, and device I/O. Other operations include all control functions.
        /// </summary>
        public string WriteTransferCount
        {
            get { return _WriteTransferCount; }
            set { _WriteTransferCount = value; }
        }

        /// <summary>
        /// Every backing field starts as an empty string, so a property read before any assignment
        /// returns "" rather than null. Code that tests for a missing value should check for "" as
        /// well as null, because the setters still store null if they are given it.
        /// </summary>
        private string _Caption = string.Empty;
        private string _CommandLine = string.Empty;
        private string _CreationClassName = string.Empty;
        private string _CreationDate = string.Empty;
        private string _CSCreationClassName = string.Empty;
        private string _CSName = string.Empty;
        private string _Description = string.Empty;
        private string _ExecutablePath = string.Empty;
        private string _ExecutionState = string.Empty;
        private string _Handle = string.Empty;
        private string _HandleCount = string.Empty;
        private string _InstallDate = string.Empty;
        private string _KernelModeTime = string.Empty;
        private string _MaximumWorkingSetSize = string.Empty;
        private string _MemoryUsage = string.Empty;
        private string _MinimumWorkingSetSize = string.Empty;
        private string _Name = string.Empty;
        private string _OSCreationClassName = string.Empty;
        private string _OSName = string.Empty;
        private string _OtherOperationCount = string.Empty;
        private string _OtherTransferCount = string.Empty;
        private string _PageFaults = string.Empty;
        private string _PageFileUsage = string.Empty;
        private string _ParentProcessId = string.Empty;
        private string _PeakPageFileUsage = string.Empty;
        private string _PeakVirtualSize = string.Empty;
        private string _PeakWorkingSetSize = string.Empty;
        private string _Priority = string.Empty;
        private string _PrivatePageCount = string.Empty;
        private string _ProcessId = string.Empty;
        private string _QuotaNonPagedPoolUsage = string.Empty;
        private string _QuotaPagedPoolUsage = string.Empty;
        private string _QuotaPeakNonPagedPoolUsage = string.Empty;
        private string _QuotaPeakPagedPoolUsage = string.Empty;
        private string _ReadOperationCount = string.Empty;
        private string _ReadTransferCount = string.Empty;
        private string _SessionId = string.Empty;
        private string _Status = string.Empty;
        private string _TerminationDate = string.Empty;
        private string _ThreadCount = string.Empty;
        private string _UserModeTime = string.Empty;
        private string _VirtualSize = string.Empty;
        private string _WindowsVersion = string.Empty;
        private string _WorkingSetSize = string.Empty;
        private string _WriteOperationCount = string.Empty;
        private string _WriteTransferCount = string.Empty;
    }
}
