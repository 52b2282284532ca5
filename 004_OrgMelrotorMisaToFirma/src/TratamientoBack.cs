namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// Runs Inicio(Param) on a BackgroundWorker and hands its result to Retorna on completion;
    /// Report forwards progress data to a callback.
    /// </summary>
    class TratamientoBack
    {
        //Declaración del Evento del BackgroundWorker
        System.ComponentModel.BackgroundWorker BackgroundWorker1;

        //Definición del Resultado del BackgroundWorker
        object Result;

        //Indica la función a lanzar
        InicioTratamiento Inicio;

        //Indica la función a retornar el resultado
        RetornaTratamiento Retorna;

        //Indica el paso de parámetros hacia la función iniciadora
        object Param;

        /// <summary>
        /// Inicializar la clase
        /// </summary>
        /// <param name="i">Función de inicialización</param>
        /// <param name="r">Función de retorno</param>
        /// <param name="p">Parámetros</param>
        public TratamientoBack(InicioTratamiento i, RetornaTratamiento r, object p)
        {
            BackgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            BackgroundWorker1.WorkerReportsProgress = true;
            BackgroundWorker1.DoWork += BackgroundWorker1_DoWork;

            BackgroundWorker1.RunWorkerCompleted += BackgroundWorker1_RunWorkerCompleted;

            BackgroundWorker1.ProgressChanged += BackgroundWorker1_ProgressChanged;


            Inicio = i;
            Retorna = r;
            Param = p;
        }

        /// <summary>
        /// Inicializa el BackgroundWorker
        /// </summary>
        public void Start()
        {
            BackgroundWorker1.RunWorkerAsync();
        }

        //Evento del BackgroundWorker
        private void BackgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The return value is kept in a field, not in e.Result, and is read by the completed
            // handler, which hands on the exception instead when Inicio threw.
            Result = Inicio(Param); //Llamada a la función proporcionada en la inicialización de la clase
        }
        
        //Evento del BackgroundWorker
        private void BackgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            Retorna(e.Error ?? Result); //Llamada a la función proporcionada en la inicialización de la clase
        }

        //Evento del BackgroundWorker
        void BackgroundWorker1_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Uses the callback and data its own Report call sent with the event.
            object[] report = (object[])e.UserState;
            ((Comunica)report[0])(report[1]); //Llamada a la función proporcionada en la inicialización de la clase
        }

        /// <summary>
        /// Envía comunicado hacia la función de comunicación
        /// </summary>
        /// <param name="funcion">Función de comunicación</param>
        /// <param name="O">Parámetros</param>
        public void Report(Comunica funcion, object O)
        {
            // Each call sends its callback and data with its own event, so rapid calls don't
            // overwrite each other before the ProgressChanged handler runs.
            BackgroundWorker1.ReportProgress(0, new object[] { funcion, O });
        }

        /// <summary>
        /// Función de comunicación con entrada secundaria
        /// </summary>
        /// <param name="Objeto">Objeto para el paso de parámetros</param>
        public delegate void Comunica(object Objeto);

        /// <summary>
        /// Función de Inicio con entrada secundaria
        /// </summary>
        /// <param name="Param">Objeto para el paso de parámetros</param>
        /// <returns>Objeto a retornar</returns>
        public delegate object InicioTratamiento(object Param);

        /// <summary>
        /// Función de Retorno con entrada secundaria
        /// </summary>
        /// <param name="Resultado">Objeto para el paso de parámetros</param>
        public delegate void RetornaTratamiento(object Resultado);
    }
}
