-- Schéma de la base de Polaris (PostgreSQL) : seulement les tables, colonnes,
-- vues et fonctions que le code utilise. Le démarrage l'exécute dans une base vide.

CREATE TABLE classification (
    no_classification bigint PRIMARY KEY,
    no_classificationlien bigint
);

-- Modèles : un modèle est unique par sous-famille, marque et catégories 1 à 4 ; 16384 est la
-- valeur par défaut d'une référence ; code_modele, libelle : ce qu'impriment les étiquettes ;
-- unite : RepCommon.SystemeMetrique ; tailleenvente, tailleenachat : quantités de stock d'une
-- unité vendue, achetée ; no_grille_taille : ses tailles (libtaille) ; no_etiquette : son format d'étiquette
CREATE TABLE modele (
    no_modele bigint PRIMARY KEY,
    no_marque bigint,
    no_classification bigint,
    code_modele text,
    libelle text,
    no_grille_taille bigint,
    unite integer NOT NULL DEFAULT 0,
    tailleenvente integer NOT NULL DEFAULT 1,
    tailleenachat integer NOT NULL DEFAULT 1,
    no_etiquette text,
    no_categorie1 bigint,
    no_categorie2 bigint,
    no_categorie3 bigint,
    no_categorie4 bigint,
    no_sous_famille bigint,
    no_groupe_taxe bigint,
    no_pays bigint,
    zonage text,
    codedouane text,
    poids numeric,
    garantielegale text,
    garantiedure text,
    UNIQUE (no_sous_famille, no_marque, no_categorie1, no_categorie2, no_categorie3, no_categorie4)
);

-- Critères (déclinaisons) d'un modèle : uniques par modèle et niveaux 1 à 4 ; libelle : la
-- déclinaison (coloris...) ; dates de livraison : 0001-01-01 tant qu'il n'y en a pas
CREATE TABLE critmod (
    no_critmod bigserial PRIMARY KEY,
    no_modele bigint,
    quarantaine integer NOT NULL DEFAULT 0,
    libelle text,
    no_collection bigint,
    premiere_date_liv date NOT NULL DEFAULT '0001-01-01',
    derniere_date_liv date NOT NULL DEFAULT '0001-01-01',
    no_niveau1 bigint,
    no_niveau2 bigint,
    no_niveau3 bigint,
    no_niveau4 bigint,
    no_saison bigint,
    zonage text,
    prixdif boolean NOT NULL DEFAULT false,
    no_sequencephoto bigint,
    UNIQUE (no_modele, no_niveau1, no_niveau2, no_niveau3, no_niveau4)
);

-- Propriétés des modèles (1 à 60) et des critères (1 à 40), en texte
DO $$
BEGIN
    FOR i IN 1..60 LOOP
        EXECUTE format('ALTER TABLE modele ADD COLUMN propriete%s text', i);
    END LOOP;
    FOR i IN 1..40 LOOP
        EXECUTE format('ALTER TABLE critmod ADD COLUMN propriete%s text', i);
    END LOOP;
END $$;

-- Tables de référence des modèles et des critères ; catégories et niveaux : type 1 à 4
CREATE TABLE marque (no_marque bigint PRIMARY KEY, libelle text);
CREATE TABLE sous_famille (no_sous_famille bigint PRIMARY KEY, libelle text);
CREATE TABLE saison (no_saison bigint PRIMARY KEY, libelle text);
CREATE TABLE groupe_taxe (no_groupe_taxe bigint PRIMARY KEY, libelle text);
CREATE TABLE pays (no_pays bigint PRIMARY KEY, libelle text);
CREATE TABLE categorie (no_categorie bigint PRIMARY KEY, type integer, libelle text);
CREATE TABLE niveau (no_niveau bigserial PRIMARY KEY, type integer, libelle text);
CREATE TABLE grille_taille (no_grille_taille bigint PRIMARY KEY, libelle text);

-- Tailles d'une grille, dans leur ordre
CREATE TABLE libtaille (
    no_libtaille bigint PRIMARY KEY,
    no_grille_taille bigint,
    ordre integer,
    libelle text
);

CREATE TABLE collection (
    no_collection bigint PRIMARY KEY,
    date_debut date,
    analysedatedebut date,
    analysedatefin date,
    libelle text
);

-- Commandes fournisseur ; solde : la commande est close (plus de reliquat attendu)
CREATE TABLE entcde (
    no_entcde bigint PRIMARY KEY,
    no_collection bigint,
    quarantaine integer NOT NULL DEFAULT 0,
    annulation boolean NOT NULL DEFAULT false,
    maj integer NOT NULL DEFAULT 0,
    solde boolean NOT NULL DEFAULT false,
    libelle text
);

-- qt_liv : la quantité déjà reçue, pa : le prix d'achat
CREATE TABLE ligcde (
    no_entcde bigint,
    no_critmod bigint,
    qt_cde numeric,
    no_ligcde bigserial PRIMARY KEY,
    qt_liv numeric NOT NULL DEFAULT 0,
    pa numeric
);

-- Bons de transfert entre magasins, comme les commandes
CREATE TABLE enttra (
    no_enttra bigint PRIMARY KEY,
    solde boolean NOT NULL DEFAULT false
);

CREATE TABLE ligtra (
    no_ligtra bigserial PRIMARY KEY,
    no_enttra bigint,
    no_critmod bigint,
    qt_tra numeric,
    qt_liv numeric NOT NULL DEFAULT 0,
    pa numeric
);

-- Mouvements (réceptions, livraisons...) ; maj = 2 : validé
CREATE TABLE entmvt (
    no_entmvt bigserial PRIMARY KEY,
    no_collection bigint,
    quarantaine integer NOT NULL DEFAULT 0,
    annulation boolean NOT NULL DEFAULT false,
    maj integer NOT NULL DEFAULT 0,
    flag_type integer,
    libelle text,
    no_magasin text,
    date_ent date
);

CREATE TABLE ligmvt (
    no_entmvt bigint,
    no_critmod bigint,
    qt_liv numeric,
    no_ligmvt bigserial PRIMARY KEY,
    pa numeric
);

-- Détail d'une ligne de mouvement par article
CREATE TABLE detmvt (
    no_detmvt bigserial PRIMARY KEY,
    no_ligmvt bigint,
    no_article bigint,
    qt_liv numeric,
    t_flag_type integer
);

-- Stock par article (critère, taille, magasin). Compteurs : std stock de début, cde commandes
-- fournisseur, qcip/qcim commandes internes +/-, qlv réceptions, qrc/qrd transferts +/-,
-- qtrarep/qtraem transit +/-, qvt ventes, qvs ventes au rabais, qsm stock d'alerte, qrev commandes
-- client. Prix : pa achat, pa_hc catalogue fournisseur, pva vente T.T.C., pvaht vente H.T. La fiche
-- stock lit pa, pamp et pva non nuls (pa différent de 0) pour chaque article d'un critère.
CREATE TABLE article (
    no_article bigint PRIMARY KEY,
    no_critmod bigint,
    no_magasin text,
    pamp numeric,
    stock integer,
    no_libtaille bigint,
    std integer NOT NULL DEFAULT 0,
    cde integer NOT NULL DEFAULT 0,
    qcip integer NOT NULL DEFAULT 0,
    qcim integer NOT NULL DEFAULT 0,
    qlv integer NOT NULL DEFAULT 0,
    qrc integer NOT NULL DEFAULT 0,
    qrd integer NOT NULL DEFAULT 0,
    qtrarep integer NOT NULL DEFAULT 0,
    qtraem integer NOT NULL DEFAULT 0,
    qvt integer NOT NULL DEFAULT 0,
    qvs integer NOT NULL DEFAULT 0,
    qsm integer NOT NULL DEFAULT 0,
    qrev integer NOT NULL DEFAULT 0,
    pa numeric NOT NULL DEFAULT 0,
    pa_hc numeric NOT NULL DEFAULT 0,
    pva numeric NOT NULL DEFAULT 0,
    pvaht numeric NOT NULL DEFAULT 0
);

CREATE TABLE mvtdet (
    no_article bigint,
    qt_mvt numeric,
    t_typeent integer,
    t_datevaleur date,
    no_mvtlig bigint
);

-- Magasins : nom, société, pays et monnaie (symbole) des tickets ; adresse, e-mail (l'expéditeur
-- des tickets par e-mail), site et logos (numéros de photos) des e-mails ; no_monnaies : la
-- monnaie du magasin (la fiche stock en lit le symbole), mdefault : la monnaie dans laquelle
-- ses prix d'articles sont enregistrés
CREATE TABLE magasin (
    no_magasin text PRIMARY KEY,
    libelle text,
    societe text,
    no_pays bigint NOT NULL DEFAULT 0,
    symbole_monnaie text NOT NULL DEFAULT '€',
    adresse1 text,
    adresse2 text,
    adresse3 text,
    codepostal text,
    ville text,
    email text,
    web text,
    logos bigint[],
    no_monnaies text,
    mdefault text
);

-- Photos (logos des magasins)
CREATE TABLE photo (
    no_photo bigint PRIMARY KEY,
    image bytea
);

-- Journées de vente d'un magasin ; nb_tiroir : ouvertures du tiroir-caisse
CREATE TABLE entvte (
    no_entvte bigserial PRIMARY KEY,
    no_magasin text,
    date_vte date,
    nb_tiroir integer NOT NULL DEFAULT 0
);

-- Tickets : caisse, heure, total TTC, carte client, mode école, impressions comptées
CREATE TABLE ligvte (
    no_ligvte bigserial PRIMARY KEY,
    no_entvte bigint,
    no_caisse integer NOT NULL DEFAULT 1,
    heure timestamp,
    pvttc numeric,
    no_carte bigint,
    mode_ecole boolean NOT NULL DEFAULT false,
    nb_impression integer NOT NULL DEFAULT 0
);

-- Lignes des tickets : article, quantité, prix réel TTC de la ligne ; statutvte 2 : vendu au rabais
CREATE TABLE detvte (
    no_article bigint,
    qt_vte numeric,
    pamp numeric,
    date_vte date,
    no_ligvte bigint,
    libelle text,
    pvttc numeric,
    no_detvte bigserial PRIMARY KEY,
    statutvte integer NOT NULL DEFAULT 0
);

-- Règlements des tickets (et remises : remise, ou type_reg RB) ; comportement : les
-- bits du mode de règlement (0x200000 sous le masque 0x7F80000 : espèces)
CREATE TABLE regvte (
    no_regvte bigserial PRIMARY KEY,
    no_ligvte bigint,
    type_reg text,
    libelle text,
    rg numeric,
    remise boolean NOT NULL DEFAULT false,
    comportement integer NOT NULL DEFAULT 0,
    date_dif date,
    valeur_devise numeric,
    libelle_devise text,
    no_bon_retour bigint,
    no_bon_emis bigint,
    no_cpcarte bigint
);

-- Bons : type (0 avoir, 1 bon d'achat, 2 bon de réduction), flag (1 offre commerciale,
-- 2 cadeau), montant ou pourcentage (p100), validité, code, impressions comptées
CREATE TABLE bon (
    no_bon bigserial PRIMARY KEY,
    no_ligvte bigint,
    type_bon integer NOT NULL DEFAULT 0,
    flag integer NOT NULL DEFAULT 0,
    montant numeric NOT NULL DEFAULT 0,
    p100 numeric,
    date_emis date,
    date_validite date,
    code text,
    nb_impression integer NOT NULL DEFAULT 0
);

-- Cartes pré-payées
CREATE TABLE cpcarte (
    no_cpcarte bigserial PRIMARY KEY,
    valeur numeric,
    date_depart date,
    date_validite date,
    code text
);

-- Types de service et texte de leur ticket ; services vendus et leur suivi
CREATE TABLE tsparams (
    no_tsparams bigint PRIMARY KEY,
    titre text,
    text_ticket text
);

CREATE TABLE tssuivi (
    no_tssuivi bigserial PRIMARY KEY,
    no_ligvte bigint,
    no_tsparams bigint,
    note_clients text[],
    date_creation date,
    date_envoie date,
    date_recuperation date,
    date_retour date
);

-- Membres (clients), leurs cartes de fidélité et les codes de chaque carte
CREATE TABLE membre (
    no_membre bigint PRIMARY KEY,
    nom text,
    prenom text,
    ident text,
    mail1 text,
    adresse1 text,
    adresse2 text,
    codepostal text,
    ville text
);

CREATE TABLE carte (
    no_carte bigint PRIMARY KEY,
    no_membre bigint,
    quarantaine integer NOT NULL DEFAULT 0,
    date_emit date,
    date_validite date,
    npoint integer NOT NULL DEFAULT 0,
    vente numeric NOT NULL DEFAULT 0,
    premise numeric NOT NULL DEFAULT 0,
    npassage integer NOT NULL DEFAULT 0
);

CREATE TABLE codecarte (
    no_carte bigint,
    code text
);

-- Commandes clients (devis, commandes, réservations) et leurs lignes
CREATE TABLE cdeclient (
    no_cdeclient bigint PRIMARY KEY,
    no_magasin text,
    date_cde date,
    no_carte bigint,
    acompte numeric NOT NULL DEFAULT 0
);

CREATE TABLE ligcdeclient (
    no_ligcdeclient bigserial PRIMARY KEY,
    no_cdeclient bigint,
    libelle text,
    qte numeric,
    pvttc numeric
);

-- Le tableau des valeurs d'un groupe (étiquettes des clients)
CREATE AGGREGATE array_accum (anycompatible) (sfunc = array_append, stype = anycompatiblearray, initcond = '{}');

-- Journal d'audit NF525 : les fonctions de l'éditeur utilisées
CREATE TABLE auditnf525 (
    no_auditnf525 bigserial PRIMARY KEY,
    date_audit timestamp NOT NULL DEFAULT now(),
    fonction text,
    texte text,
    code_utilisateur text,
    no_magasin text
);

-- Modèles en attente de création (le modèle est en JSON)
CREATE TABLE tmpmodele (
    no_tmpmodele bigserial PRIMARY KEY,
    modele text,
    dateinsert timestamp,
    datemodification timestamp,
    groupinsert text,
    no_critmod bigint
);

-- Factures : action demandée sur une facture
CREATE TABLE facture (
    no_facture bigint PRIMARY KEY,
    action integer
);

-- Réglages des utilisateurs (clé, valeur en texte) ; no_paramutilisateur : utilisateur/clé
CREATE TABLE paramutilisateur (
    code_utilisateur text,
    cle text,
    valeur text,
    PRIMARY KEY (code_utilisateur, cle),
    no_paramutilisateur text GENERATED ALWAYS AS (code_utilisateur || '/' || cle) STORED
);

-- Droits des utilisateurs (constantes de IOLicence.CSTRights)
CREATE TABLE droitutilisateur (
    code_utilisateur text,
    droit text,
    PRIMARY KEY (code_utilisateur, droit)
);

-- Formats d'étiquettes : type (RepCommon.TypeEtiquette), taille d'une étiquette (mm),
-- étiquettes par ligne (colonnes) et par colonne (lignes) d'une planche A4
CREATE TABLE etiquette (
    no_etiquette text PRIMARY KEY,
    libelle text,
    typeetiquette integer NOT NULL DEFAULT 0,
    largeur numeric NOT NULL DEFAULT 70,
    hauteur numeric NOT NULL DEFAULT 36,
    colonnes integer NOT NULL DEFAULT 3,
    lignes integer NOT NULL DEFAULT 8
);

-- Mouvements entre magasins : entête, magasin, ligne
CREATE TABLE mvtent (
    no_mvtent bigint PRIMARY KEY,
    libelle text
);

CREATE TABLE mvtmagasin (
    no_mvtmagasin bigint PRIMARY KEY,
    no_mvtent bigint,
    no_magasin text,
    datevaleur date,
    no_collection bigint
);

CREATE TABLE mvtlig (
    no_mvtlig bigint PRIMARY KEY,
    no_mvtmagasin bigint
);

-- Préparations d'impression : statut 0 imprimé, 1 à imprimer ; paramsxml : le
-- TravailImpressionPreparee en XML
CREATE TABLE prepaimpression (
    no_prepaimpression text PRIMARY KEY,
    statut integer NOT NULL DEFAULT 1,
    typeimpression integer NOT NULL DEFAULT 0,
    paramsxml text,
    libelle text,
    nbpages integer NOT NULL DEFAULT 0,
    nbetiquettes integer NOT NULL DEFAULT 0,
    no_magasin text,
    no_etiquette text,
    datepreparation timestamp,
    dateimpression timestamp,
    quarantaine integer NOT NULL DEFAULT 0
);

-- Trace des actions sur les préparations d'impression
CREATE TABLE logprepaimpression (
    no_logprepaimpression bigserial PRIMARY KEY,
    no_prepaimpression text,
    action integer,
    typeimpression integer,
    libelle text,
    nbpages integer,
    code_utilisateur text,
    base text,
    datelog timestamp
);

-- Fiche stock : monnaies (taux : valeur d'une unité de la monnaie de référence), prix
-- d'achat des articles en monnaie d'achat, réglages de confort de l'interface

CREATE TABLE monnaies (
    no_monnaies text PRIMARY KEY,
    symbole text NOT NULL,
    taux numeric NOT NULL DEFAULT 1
);

CREATE TABLE pamonnaies (
    no_article bigint,
    no_monnaies text,
    premier_pa numeric,
    pa_hc numeric,
    pamp numeric,
    PRIMARY KEY (no_article, no_monnaies)
);

CREATE TABLE confortutilisateur (
    no_confortutilisateur text PRIMARY KEY,
    valeur text
);

-- Un prix enregistré dans la monnaie source converti dans la monnaie cible ; inchangé si l'une manque
CREATE FUNCTION getprix(prix numeric, cible text, source text) RETURNS numeric AS $$
    SELECT CASE WHEN cible = source THEN prix
        ELSE prix * COALESCE((SELECT taux FROM monnaies WHERE no_monnaies = cible) / (SELECT taux FROM monnaies WHERE no_monnaies = source), 1) END
$$ LANGUAGE sql STABLE;

-- Les imprimantes d'étiquettes du poste : libellé et option de port (XML de SerialiseurOption)
CREATE TABLE imprimante (
    libelle text PRIMARY KEY,
    paramsxml text
);

-- Numéros des préparations d'impression (IMP000001...)
CREATE SEQUENCE prepaimpression_no;
