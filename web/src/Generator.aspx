<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="Generator.aspx.cs" Inherits="Generator" Title="Wniosek o dofinansowanie projektu PROGRAM OPERACYJNY KAPITAŁ LUDZKI" EnableEventValidation="false" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server" UpdateMode="Always">
        <ContentTemplate>
            <div id="tttr">
                <asp:Panel ID="uploadPanel" runat="server" Width="100%" HorizontalAlign="Left">
                    <h4 style="text-align: left">
                        <asp:Label ID="errorLabel" runat="server" ForeColor="Red"></asp:Label>&nbsp;</h4>
                    <br />
                    <h4>
                        <asp:Label ID="descLabel" runat="server" Text="Wybierz plik XML który chcesz edytować:"></asp:Label></h4>
                    <asp:FileUpload ID="fuPlikXml" runat="server" Width="350px" />
                    <asp:Button ID="btnWyslij" runat="server" Width="80px" Text="Otwórz" OnClick="Button1_Click" />
                </asp:Panel>
                <asp:Panel ID="PanelInfo" runat="server" Visible="false" Font-Size="Small" Font-Names="Verdana" Font-Bold="true">
                    <asp:Label ID="LabelInfo" runat="server" Text="Ta labelka sluzy do wpisywania informacji<br>np po wcztaniu pliku"></asp:Label>
                </asp:Panel>
                <asp:Xml ID="Xml1" runat="server" EnableViewState="false"></asp:Xml>
                <asp:TextBox ID="txtAdd" runat="server" EnableViewState="false" Width="0px" Height="0px" AutoPostBack="true"></asp:TextBox>
                <asp:TextBox ID="txtAddMod" runat="server" EnableViewState="false" Width="0px" Height="0px"></asp:TextBox>
                <asp:TextBox ID="txtAddCol" runat="server" EnableViewState="false" Width="0px" Height="0px"></asp:TextBox>
                <asp:TextBox ID="txtNumRows" runat="server" EnableViewState="false" Width="0px" Height="0px"></asp:TextBox>
                
                <asp:Button ID="btnWygeneruj" runat="server" Visible="false" OnClick="btnWygeneruj_Click" />
                <asp:Button ID="btnSprawdz" runat="server" Visible="false" OnClick="btnSprawdz_Click" />
                <asp:Button ID="btnZapiszXml" runat="server" Visible="false" OnClick="btnZapiszXml_Click" />
                <asp:Button ID="btnCsv" runat="server" Visible="false" OnClick="btnCsv_Click" />
                <asp:Button ID="btnPodglad" runat="server" Visible="false" OnClick="btnPodglad_Click" />
                <asp:Button ID="btnOtworz" runat="server" Visible="false" OnClick="btnOtworz_Click" />
                <asp:HiddenField ID="hfBlad" runat="server" />
                <asp:HiddenField ID="hfBladObjekt" runat="server" />
                <asp:HiddenField ID="hfObjectRow" runat="server" />
                <asp:HiddenField ID="hfPdfLink" runat="server" />
                <asp:HiddenField ID="hfXmlLink" runat="server" />
                <asp:HiddenField ID="hfHtmlLink" runat="server" />
                <asp:HiddenField ID="hfDownloadPdf" runat="server" />
                <asp:HiddenField ID="hfDownloadXml" runat="server" />
                <asp:HiddenField ID="hfDownloadCsv" runat="server" />
                <asp:HiddenField ID="hfPodglad" runat="server" />
                <asp:HiddenField ID="hfDivPosition" runat="server" />
                <asp:HiddenField ID="hfActiveDiv" runat="server" />
                <asp:HiddenField ID="hfInDiv" runat="server" />
                <asp:HiddenField ID="hfErrorList" runat="server" />
                <asp:HiddenField ID="hfSumaKontrolna" runat="server" />
                <asp:HiddenField ID="hfNazwaPliku" runat="server" />
                <asp:HiddenField ID="hfIsNew" runat="server" />
                <asp:HiddenField ID="hfTimeout" runat="server" />
            </div>
        </ContentTemplate>
        <Triggers>
            <asp:PostBackTrigger ControlID="btnWyslij" />
            <asp:PostBackTrigger ControlID="btnWygeneruj" />
            <asp:PostBackTrigger ControlID="btnSprawdz" />
            <asp:PostBackTrigger ControlID="btnPodglad" />
            <asp:PostBackTrigger ControlID="btnZapiszXml" />
            <asp:PostBackTrigger ControlID="btnCsv" />
            <asp:PostBackTrigger ControlID="btnOtworz" />
            <asp:PostBackTrigger ControlID="btnWyslij" />
            <asp:PostBackTrigger ControlID="btnWygeneruj" />
            <asp:PostBackTrigger ControlID="btnSprawdz" />
            <asp:PostBackTrigger ControlID="btnPodglad" />
            <asp:PostBackTrigger ControlID="btnZapiszXml" />
            <asp:PostBackTrigger ControlID="btnCsv" />
            <asp:PostBackTrigger ControlID="btnOtworz" />
            <asp:PostBackTrigger ControlID="btnWyslij" />
            <asp:PostBackTrigger ControlID="btnWygeneruj" />
            <asp:PostBackTrigger ControlID="btnSprawdz" />
            <asp:PostBackTrigger ControlID="btnPodglad" />
            <asp:PostBackTrigger ControlID="btnZapiszXml" />
            <asp:PostBackTrigger ControlID="btnCsv" />
            <asp:PostBackTrigger ControlID="btnOtworz" />
        </Triggers>
    </asp:UpdatePanel>
    <asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1" DisplayAfter="0">
        <ProgressTemplate>
        </ProgressTemplate>
    </asp:UpdateProgress>
</asp:Content>
