/*
 * Window shown once a user has signed in. It displays the active user's name and, when closed,
 * writes the end of the run to the console and exits the application.
 */
using System;
using System.Windows.Forms;
using SYVODEX.Residente.Core;
using SYVODEX.Residente.Entities;
using SYVODEX.Residente.Win.Tools;

namespace SYVODEX.Residente.Win
{
    /// <summary>
    /// Main module window, opened after a sign-in. The splash and the login window are only
    /// hidden, so closing this one ends the application.
    /// </summary>
    public class frmModuloResidente : Form
    {
        Consola c = Consola.Instance;
        Log log = Log.Instance;

        private Label lblUsuario;

        public frmModuloResidente()
        {
            InitializeComponent();
            // UsuarioActivo.Instance.usuario must be set before construction; if it is null, this
            // line throws NullReferenceException.
            lblUsuario.Text = "Usuario: " + UsuarioActivo.Instance.usuario.NombreUsuario;
        }

        private void frmModuloResidente_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                c.Add("Fin de ejecución");
                // Exit ends the message loop started for the splash form, which would otherwise
                // keep running; any error is logged and shown on the console rather than escaping
                // the handler.
                Application.Exit();
            }
            catch (Exception ex)
            {
                log.EscribirLog(ex);
                c.Add(ex.Message);
            }
        }

        private void InitializeComponent()
        {
            this.lblUsuario = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblUsuario
            // 
            this.lblUsuario.AutoSize = true;
            this.lblUsuario.Location = new System.Drawing.Point(12, 15);
            this.lblUsuario.Name = "lblUsuario";
            // 
            // frmModuloResidente
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(400, 120);
            this.Controls.Add(this.lblUsuario);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmModuloResidente";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SYVODEX Residente";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmModuloResidente_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
